/*
 * Scene references for a coin transfer display: a text amount and two coin pools. A subclass adds
 * a RectTransform named spinningShine.
 */
using System.Runtime.CompilerServices;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using turbo_race;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace Assets.Code.Currency {
    public class CoinTransferBinding : MonoBehaviour {
        public Text amount;
        public CoinPool coinPool;
        public CoinPool boxPool;
    }

    public class CoinTransferWithShineBinding : CoinTransferBinding {
        public RectTransform spinningShine;
    }
}
