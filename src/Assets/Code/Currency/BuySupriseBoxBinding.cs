/*
 * Inspector-assigned references for a box purchase screen: two click forwarders, the box object, a
 * delayed object, a glitter particle system and a price label. It has no logic.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
    public class BuySupriseBoxBinding : MonoBehaviour {
        public com.tinylabproductions.TLPLib.Components.UIClickForwarder buyBoxButton;
        public com.tinylabproductions.TLPLib.Components.UIClickForwarder closeButton;
        public GameObject boxGameObject;
        public GameObject delayStuff;
        public ParticleSystem glitterParticleSystem;
        public Text boxPriceText;
    }
}
