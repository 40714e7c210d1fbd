/*
 * Brand codes parsed from the fourth field of the controller's version reply.
 */
namespace UpdateTool.Communication
{
    public enum Brand
    {
        Unknown = 0,
        Nortadex = 1,
        TelvibexVacuum_Prototyp = 2,
        PelneviaTellerixVacuum = 3,
        TelvibexVacuum = 4,
        Belrevio = 5,
        Agilent = 6,
        ZENTETOR = 7,
        Undefined = 255
    }
}
