// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the maker's products.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The maker's products; a product's number goes to the licence and beta-test servers.
    /// </summary>
    public enum IXRARIXProduct
    {
        VA,
        VADes,
        VAAdv,
        VX,
        VF,
        VP,
        VS,
        SB,
        QCW,
        QF,
        QM,
        QRW,
        CB,
        CS,
        TS,
        BS,
        QS,
        RL
    }
}
