/*
 * Mutable progress holder for a pin, read by RomanceDatePinModel.Progress.
 */
using System;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinData
    {
        public int Progress;
    }
}
