/*
 * Config data for one romance pin. Traits may be null, and FinishRomancePinCommand treats a null
 * map as empty.
 */
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinConfig
    {
        public string Title;
        public Dictionary<string, string> Traits;
        public List<string> DontShowIn;
    }
}
