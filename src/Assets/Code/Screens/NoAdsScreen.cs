/*
 * Declares the no-ads screen as an item unlock screen whose Init binds the backing component to
 * the NoAds screen enum value.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using JetBrains.Annotations;
using System.Collections.Immutable;

namespace Assets.Code.Screens
{
    public class NoAdsScreen : ItemUnlockScreen
    {
        public new class Init : ItemUnlockScreen.Init
        {
            public Init(NoAdsScreen backing) : base(backing, enums.ScreensEnum.NoAds) { }
        }
    }
}
