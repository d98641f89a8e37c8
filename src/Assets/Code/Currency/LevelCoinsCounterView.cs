/*
 * Serializable data, set in the Unity inspector, describing how level coins are shown. It holds
 * the prefab for the floating collected-coin animation, the prefab for the level coin counter, and
 * whether the counter is always visible. It also holds which collect option and which counter
 * option apply. Each value sits in a private serialized field behind a read-only property.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Billing;
using Assets.Code.Game;
using Assets.Code.SpecificGame;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine.SceneManagement;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using System.Linq.Expressions;
using com.tinylabproductions.TLPGame;
using com.tinylabproductions.TLPGame.Contexts;
using com.tinylabproductions.TLPGame.Currency;
using com.tinylabproductions.TLPGame.Factory;
using com.tinylabproductions.TLPGame.Init;
using com.tinylabproductions.TLPGame.Resources;
using Debug = UnityEngine.Debug;
using Assets.Code.Configuration;


namespace Assets.Code.Currency {
    /// <summary>
    /// A concrete non-generic subclass lets Unity serialize a prefab reference of this type.
    /// </summary>
    [Serializable] public class LevelCoinsCounterViewPrefab : TagPrefab<LevelCoinsCounterView>{}
    
    [Serializable]
    public class LevelCoinsData {
        [SerializeField, NotNull]
        private CoinCollectedAnimationPrefab _coinCollectedAnimationPrefab;
        public CoinCollectedAnimationPrefab coinCollectedAnimationPrefab => _coinCollectedAnimationPrefab;
        
        [SerializeField, NotNull]
        private LevelCoinsCounterViewPrefab _coinsCounterPrefab;
        public LevelCoinsCounterViewPrefab coinsCounterPrefab => _coinsCounterPrefab;
        
        [SerializeField] 
        private bool _alwaysShowCoinsCounter;
        public bool alwaysShowCoinsCounter => _alwaysShowCoinsCounter;
        
        /// <summary>
        /// Field initializers supply the default whenever no value has been serialized for the
        /// field.
        /// </summary>
        [SerializeField] 
        private CoinsCollectOptions _coinsCollectOptions = CoinsCollectOptions.InstantlyAddedToPlayerCoins;
        public CoinsCollectOptions coinsCollectOptions => _coinsCollectOptions;
        
        [SerializeField] 
        private CoinsCounterOptions _coinsCounterOptions = CoinsCounterOptions.ShowCoinsCollectedInLevel;
        public CoinsCounterOptions coinsCounterOptions => _coinsCounterOptions;
    }
}
