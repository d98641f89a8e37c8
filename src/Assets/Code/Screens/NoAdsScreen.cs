using Assets.Code.Level.ui.hud;
using Assets.Code.Models;
using Assets.Code.Screens.Unlock;
using Assets.Code.Screens.topbar;
using Assets.Code.Services;
using Assets.Code.Services.AnalyticsHandling;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Components.Animation;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.UI;
using DG.Tweening;
using JetBrains.Annotations;
using System.Collections.Immutable;
using UnityEngine;
using Assets.Code.Tutorial;

namespace Assets.Code.Screens
{
    /// <summary>
    /// Screen offering ad removal; all of its behaviour comes from ItemUnlockScreen, this type only
    /// fixes the screen identity.
    /// </summary>
    public class NoAdsScreen : ItemUnlockScreen
    {
        public new class Init : ItemUnlockScreen.Init
        {
            /// <summary>
            /// Registers the backing view under ScreensEnum.NoAds so screen lookups by that value
            /// find it.
            /// </summary>
            public Init(NoAdsScreen backing) : base(backing, enums.ScreensEnum.NoAds) { }
        }
    }
}
