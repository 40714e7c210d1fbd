/*
 * Firmware choices, with Unknown set to -1 and the rest counting up from 1. Inserting a member
 * renumbers every member after it.
 */
namespace UpdateTool
{
    public enum FtpFirmware
    {
        Unknown = -1,
        TelvibexTPG36x = 1,
        TelvibexTPG366,
        TelvibexCenter1,
        TelvibexCenter2_3,
        NortadexVGC501,
        NortadexVGC502_3,
        NortadexVGC556,
        NortadexTPG36x,
        NortadexTPG366,
        OLVCenter1,
        OLVCenter2_3,
        AgilentAGC100,
        BelrevioEGC1001,
        BelrevioEGC3001,
        AMATGHC102,
        TelvibexTPG500,
        NortadexTPG500,
        NortadexVGC094
    }
}
