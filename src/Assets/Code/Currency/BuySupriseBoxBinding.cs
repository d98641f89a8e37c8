using System;
using System.Runtime.CompilerServices;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Currency {
    /// <summary>
    /// Serialized references for the box-purchase screen; it holds no logic, so whoever reads these
    /// fields wires the buttons, price text and effects.
    /// </summary>
    public class BuySupriseBoxBinding : MonoBehaviour {
        public com.tinylabproductions.TLPLib.Components.UIClickForwarder buyBoxButton;
        public com.tinylabproductions.TLPLib.Components.UIClickForwarder closeButton;
        public GameObject boxGameObject;
        public GameObject delayStuff;
        public ParticleSystem glitterParticleSystem;
        public Text boxPriceText;
    }
}
