// Stand-in for the native module globals that 004's Module1 initialisers write and that are defined
// nowhere: the per-array-template option flags (one bit of _eds_GetArrOptions each) and the geometry
// algorithm extension pointer set by initGeomExt. Plain storage.
internal partial class Module1
{
    internal static bool ahw, ail, bdl, bdn, bob, bod, bok, bom, bou, bow, bpg, bpi, bqa, bqc, bqk, bqm, bqt, bqv,
        brd, brf, brj, brl, brs, bru, btl, btn, bwk, bwm, bwq, bws, bwz, bxb, bxi, bxk, bzi, bzk, cap, car, cay, cba,
        cbi, cbk, cbo, cbq, cbv, cbx, cce, ccg, cco, ccq, cfb, cfd, cgh, cgj, cgq, cgs, chh, chj;

    internal static unsafe CNetGeomAlgoExt* gpNativeGeomAlgoExt;
}
