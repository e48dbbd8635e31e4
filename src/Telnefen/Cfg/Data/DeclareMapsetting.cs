using System.Collections.Generic;

namespace Telnefen.Cfg.Data
{
    /// <summary>
    /// One map's settings; CacheData holds them by map id once the config is loaded (null before).
    /// </summary>
    public class DeclareMapsetting
    {
        public static Dictionary<int, DeclareMapsetting> CacheData;

        public string LevelName = string.Empty;
        /// <summary>
        /// Default camera yaw in degrees, also used to turn the minimap.
        /// </summary>
        public float CamDefaultYaw;
    }
}
