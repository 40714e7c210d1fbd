/*
 * Device identifiers parsed by name or number from the fifth field of the version reply.
 */
using System;

namespace UpdateTool.Communication
{
    public enum DeviceId
    {
        Unknown = 0,
        Amphenol1 = 1,
        Amphenol2 = 2,
        Amphenol6 = 12,
        DSub1 = 5,
        DSub2 = 6,
        DSub3 = 7,
        DSub6 = 8,
        TPG500 = 10,
        VGC094 = 11
    }
}
