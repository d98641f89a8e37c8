/*
 * Holds game-specific settings read from configuration. The static parser turns parsed
 * AdvancedSettings into a new config, which exposes them and reports no mini-games.
 */
using com.tinylabproductions.TLPLib.Configuration;
using com.tinylabproductions.TLPParametrisc.Configuration;
using com.tinylabproductions.TLPParametrisc.Meta;
using Assets.Code.MiniGames;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Unity;
using com.tinylabproductions.TLPGame;
using com.tinylabproductions.TLPGame.Configuration;
using com.tinylabproductions.TLPGame.Configuration.Quality;
using com.tinylabproductions.TLPGame.Init;
using UnityEngine.PlayerLoop;

namespace Assets.Code.Configuration {
    public class AdvancedMotoGameConfig : IGameSpecificConfig, IImmediateConfig {
        public const uint version = 2;
        public static readonly CfgSubVer subversion = new CfgSubVer(1);

        /// <summary>
        /// Always None, so no mini-game configuration is offered whatever the parsed data contains.
        /// </summary>
        public Option<MiniGamesCfg> miniGames => Option<MiniGamesCfg>.None;
        public readonly AdvancedSettings advancedSettings;
    
        public AdvancedMotoGameConfig(AdvancedSettings advancedSettings) {
            this.advancedSettings = advancedSettings;
        }

        /// <summary>
        /// The first lambda argument is ignored, and only the parsed AdvancedSettings value reaches
        /// the constructor.
        /// </summary>
        public static readonly Config.Parser<AdvancedMotoGameConfig> parser =
            AdvancedSettings.parser.map((_, s) => new AdvancedMotoGameConfig(s));

        public override string ToString() {
            return $"{nameof(AdvancedMotoGameConfig)}[{nameof(advancedSettings)}: {advancedSettings}]";
        }
    }
}
