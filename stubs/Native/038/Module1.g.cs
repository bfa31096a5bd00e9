// Stand-in for the native engine entry points (Module1.*) that 038_Pelvira and 004_Pelvira call and that are
// defined nowhere (generated from their callers by stubs/Native/003/gen, restricted to calls made in 038/004). Plain: each returns default and does nothing, except gcn, which reads a GUID or unpacks an ARGB colour.
#pragma warning disable
internal partial class Module1
{
    internal static unsafe double EFF_TOL(double a0, double a1) { return default; }
    internal static unsafe void* fse;
    internal static unsafe void ijp(void* a0) { }
    internal static unsafe double EFF_TOL2(double a0, double a1, double a2, int a3) { return default; }
    internal static unsafe int IsEqualGUID(global::_GUID* a0, global::_GUID* a1) { return default; }
    internal static unsafe global::McsStringW* McsGetEmptyStringW() { return default; }
    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> a0, void* a1) { }
    internal static unsafe uint _eds_GetArrOptions() { return default; }
    internal static unsafe void dnh(global::mcsRepeatedShape* a0) { }
    internal static unsafe void dnw(global::McJsSelect* a0) { }
    internal static unsafe int dpd(global::gp* a0) { return default; }
    internal static unsafe void** dpg(global::ga* a0, int a1) { return default; }
    internal static unsafe void dpi(global::gp* a0, int a1) { }
    internal static unsafe global::_GUID* dpk(global::gh* a0, int a1) { return default; }
    internal static unsafe global::McsStringW* dpn(global::fz* a0, int a1) { return default; }
    internal static unsafe global::McGeVector3d* dpq(global::gc* a0, int a1) { return default; }
    internal static unsafe global::McGePoint3d* dps(global::gn* a0, int a1) { return default; }
    internal static unsafe global::McsEntityGeometry* dpu(global::gm* a0, int a1) { return default; }
    internal static unsafe void dpw(global::gm* a0, global::gm* a1) { }
    internal static unsafe global::mcsPline3dVertex* dpz(global::gb* a0, int a1) { return default; }
    internal static unsafe void dqa(global::gl* a0) { }
    internal static unsafe void dqa(global::gl* a0, global::gl* a1) { }
    internal static unsafe void dqb(global::gl* a0) { }
    internal static unsafe global::mcsPline3d* dqd(global::gl* a0, int a1) { return default; }
    internal static unsafe void dqf(global::gl* a0, global::gl* a1) { }
    internal static unsafe global::McBimProperty* dqg(global::gg* a0, int a1) { return default; }
    internal static unsafe global::McBimMesh* dqj(global::gf* a0, int a1) { return default; }
    internal static unsafe global::McArchMaterial* dqm(global::gi* a0, int a1) { return default; }
    internal static unsafe global::McJsSelect* dqr(global::ge* a0, int a1) { return default; }
    internal static unsafe void dqt(long a0) { }
    internal static unsafe void dqz(global::gm* a0, int a1, int a2) { }
    internal static unsafe void dra(global::gm* a0) { }
    internal static unsafe void drc(global::gl* a0, int a1, int a2) { }
    internal static unsafe void drd(global::gl* a0) { }
    internal static unsafe void* dri(global::gj* a0, char* a1) { return default; }
    internal static unsafe bool drq(long a0) { return default; }
    internal static unsafe void drs(long a0) { }
    internal static unsafe void dsy(void* a0) { }
    internal static unsafe int dtk(global::McsStringW* a0, char* a1) { return default; }
    internal static unsafe void dtp(global::gr* a0) { }
    internal static unsafe void dtq(global::gr* a0) { }
    internal static unsafe void dtu(global::mcsWorkID* a0) { }
    internal static unsafe void dty(global::gr* a0, global::gr* a1) { }
    internal static unsafe void duh(global::gh* a0, int a1, int a2) { }
    internal static unsafe void dui(global::gh* a0) { }
    internal static unsafe void dun(global::McBimProperty* a0) { }
    internal static unsafe void dur(global::gg* a0, int a1, int a2) { }
    internal static unsafe void dus(global::gg* a0) { }
    internal static unsafe void dva(global::McBimMesh* a0) { }
    internal static unsafe void dvn(global::gf* a0, int a1, int a2) { }
    internal static unsafe void dvo(global::gf* a0) { }
    internal static unsafe void dwd(global::gi* a0, int a1, int a2) { }
    internal static unsafe void dwe(global::gi* a0) { }
    internal static unsafe bool dws(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwt(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwu(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwv(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dww(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwx(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwy(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dwz(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxa(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxb(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxc(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxf(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxg(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxh(global::mcsMesh* a0) { return default; }
    internal static unsafe int dxj(global::mcsMesh* a0) { return default; }
    internal static unsafe bool dxk(global::mcsMesh* a0) { return default; }
    internal static unsafe global::mcsMesh* dxl(ulong a0) { return default; }
    internal static unsafe void dxq(global::gm* a0, global::gm* a1) { }
    internal static unsafe void dxq(global::gm* a0) { }
    internal static unsafe void dyz(global::hx* a0) { }
    internal static unsafe bool dzc(global::hx* a0, sbyte* a1, sbyte* a2, int a3, uint a4, uint a5) { return default; }
    internal static unsafe void dzi(void* a0) { }
    internal static unsafe double* dzk(global::go* a0, int a1) { return default; }
    internal static unsafe void dzo(global::mcsWorkID* a0, global::mcsWorkID* a1) { }
    internal static unsafe void dzt(void* a0) { }
    internal static unsafe void dzx(global::gm* a0) { }
    internal static unsafe void dzz(void* a0) { }
    internal static unsafe void eaa(void* a0) { }
    internal static unsafe void eac(void* a0) { }
    internal static unsafe void ead(void* a0) { }
    internal static unsafe void eae(void* a0) { }
    internal static unsafe void eaf(void* a0) { }
    internal static unsafe void eag(void* a0) { }
    internal static unsafe void eah(void* a0) { }
    internal static unsafe void eai(void* a0) { }
    internal static unsafe void eaj(void* a0) { }
    internal static unsafe void eak(void* a0) { }
    internal static unsafe void ear(global::CHoledArea* a0) { }
    internal static unsafe int ebd(global::jb* a0) { return default; }
    internal static unsafe void ebj(global::jb* a0) { }
    internal static unsafe global::CHoledArea* ebk(global::jb* a0, int a1) { return default; }
    internal static unsafe void ebm(global::jb* a0, long a1, global::jb* a2, int a3, int a4) { }
    internal static unsafe void ebn(long a0) { }
    internal static unsafe void ebp(long a0) { }
    internal static unsafe global::std.jw* edg(global::std.jw* a0, sbyte* a1, void* a2) { return default; }
    internal static unsafe void* edh(global::std.km* a0) { return default; }
    internal static unsafe void eft(global::std.la* a0) { }
    internal static unsafe void efy(global::std.lb* a0, global::std.lb* a1) { }
    internal static unsafe void ege(global::std.lb* a0) { }
    internal static unsafe void ehd(global::std.exception* a0) { }
    internal static unsafe void ehg() { }
    internal static unsafe void* ehh(ulong a0) { return default; }
    internal static unsafe void ehw(global::std.lh* a0) { }
    internal static unsafe void eic(global::std.km* a0, global::std.km* a1) { }
    internal static unsafe void eij(global::std.km* a0) { }
    internal static unsafe bool eiq(global::std.lh* a0) { return default; }
    internal static unsafe bool ejc(global::std.la* a0) { return default; }
    internal static unsafe void ejg(void* a0, ulong a1) { }
    internal static unsafe void ejm(global::lo* a0) { }
    internal static unsafe bool ejo(global::lo* a0, char* a1, sbyte* a2, int a3, uint a4, uint a5) { return default; }
    internal static unsafe int* ekb(global::gp* a0, long a1) { return default; }
    internal static unsafe uint* elh(global::lt* a0, int a1) { return default; }
    internal static unsafe global::gp* eln(global::mcsMesh* a0) { return default; }
    internal static unsafe global::CNetGeomAlgoExt* elx(global::CNetGeomAlgoExt* a0) { return default; }
    internal static unsafe void emj(global::ga* a0, void* a1) { }
    internal static unsafe global::McGeCurveIndex* eml(global::lu* a0, long a1) { return default; }
    internal static unsafe void emm(global::lv* a0, global::McGeCurve3d** a1) { }
    internal static unsafe void enx(global::lx* a0, long a1, long a2) { }
    internal static unsafe double* epe(global::lz* a0, int a1) { return default; }
    internal static unsafe void epl(global::lx* a0) { }
    internal static unsafe void epm(global::ma* a0, long a1, long a2) { }
    internal static unsafe void epn(global::ma* a0) { }
    internal static unsafe void eqg(global::mapidx* a0) { }
    internal static unsafe byte* esg(global::md* a0, long a1) { return default; }
    internal static unsafe long* esh(global::me* a0, long a1) { return default; }
    internal static unsafe bool esl(global::mg* a0, char* a1, sbyte* a2, int a3, uint a4, uint a5) { return default; }
    internal static unsafe void esm(global::mg* a0) { }
    internal static unsafe global::mcsWorkID* esr(global::gr* a0, long a1) { return default; }
    internal static unsafe void eto(global::IMcPropertySource* a0) { }
    internal static unsafe global::McBimIfcItem* exa(global::my* a0, int a1) { return default; }
    internal static unsafe global::McJsLayer* exf(global::mv* a0, int a1) { return default; }
    internal static unsafe global::McBimIfcItem** exj(global::mx* a0, int a1) { return default; }
    internal static unsafe void fmp(void* a0, global::MCSVariant* a1) { }
    internal static unsafe void fmv(global::MCSVariant* a0) { }
    internal static unsafe bool fnh(global::mcsMesh* a0, global::mcsMesh* a1, bool a2, void* a3) { return default; }
    internal static unsafe void fnk(global::mcsMesh* a0, global::McGeMatrix3d* a1) { }
    internal static unsafe void fnl(global::mcsMesh* a0) { }
    internal static unsafe void fnm(global::mcsMesh* a0) { }
    internal static unsafe void fnn(global::mcsMesh* a0) { }
    internal static unsafe void fno(global::mcsMesh* a0) { }
    internal static unsafe void fnp(global::mcsMesh* a0) { }
    internal static unsafe byte* fnq(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe bool* fnr(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe int* fns(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe global::McGeVector3d* fnt(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe void fnu(global::mcsMesh* a0) { }
    internal static unsafe void fnv(global::mcsMesh* a0) { }
    internal static unsafe void fnw(global::mcsMesh* a0) { }
    internal static unsafe void fnx(global::mcsMesh* a0) { }
    internal static unsafe void fny(global::mcsMesh* a0) { }
    internal static unsafe bool* fnz(global::mcsMesh* a0, bool a1, int a2, int a3) { return default; }
    internal static unsafe int* foa(global::mcsMesh* a0, bool a1, int a2, int a3) { return default; }
    internal static unsafe int* fob(global::mcsMesh* a0, bool a1, int a2, int a3) { return default; }
    internal static unsafe void foc(global::mcsMesh* a0) { }
    internal static unsafe void fod(global::mcsMesh* a0) { }
    internal static unsafe void foe(global::mcsMesh* a0) { }
    internal static unsafe global::McGeVector3d* fof(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe global::McGePoint3d* fog(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe void foh(global::mcsMesh* a0) { }
    internal static unsafe bool foi(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe bool foj(global::mcsMesh* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe bool fok(global::mcsMesh* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::mcsMesh* fol(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe global::mcsMesh* fol(global::mcsMesh* a0, global::mcsMesh* a1) { return default; }
    internal static unsafe global::mcsMesh* fol(global::mcsMesh* a0) { return default; }
    internal static unsafe void fom(global::mcsMesh* a0, global::mcsMesh* a1) { }
    internal static unsafe void fpi(global::McsStringW* a0) { }
    internal static unsafe void fsk(global::mcsComplexWorkID* a0) { }
    internal static unsafe void fsz(global::mcsBoundBlock* a0, uint a1) { }
    internal static unsafe void ftg(void* a0, global::mcsHatch* a1) { }
    internal static unsafe void ftk(void* a0, global::mcsObjGeomRef* a1) { }
    internal static unsafe void ftq(void* a0, global::mcsText* a1) { }
    internal static unsafe void fxd(global::mcsPline3dVertex* a0) { }
    internal static unsafe void fxp(void* a0) { }
    internal static unsafe void fyv(global::McGeKnotVector* a0) { }
    internal static unsafe bool fzg(global::mcsHatch* a0) { return default; }
    internal static unsafe void gai(global::mcsBoundBlock* a0) { }
    internal static unsafe void gbe(global::mcsObjGeomRef* a0) { }
    internal static unsafe void gbf(global::mcsMesh* a0) { }
    internal static unsafe void gbg(global::mcsTorus* a0) { }
    internal static unsafe void gbh(global::mcsText* a0) { }
    internal static unsafe void gbi(global::mcsSphere* a0) { }
    internal static unsafe void gbj(global::mcsHatch* a0) { }
    internal static unsafe void gbk(global::mcsCylinder* a0) { }
    internal static unsafe void gbl(global::mcsCone* a0) { }
    internal static unsafe void gbm(global::mcsDimArrow* a0) { }
    internal static unsafe void gbn(global::mcsArrow* a0) { }
    internal static unsafe void gbs(global::McsEntityGeometry* a0) { }
    internal static unsafe void gcg(global::McsEntityGeometry* a0, int a1) { }
    internal static unsafe global::System.Guid gcn(global::_GUID* a0) { return a0 == null ? default : *(global::System.Guid*)a0; }
    internal static global::System.Drawing.Color gcn(uint a0) { return global::System.Drawing.Color.FromArgb(unchecked((int)a0)); }
    internal static unsafe void gfm(global::mcsMesh* a0) { }
    internal static unsafe bool gfn(global::mcsMesh* a0, global::ShellInternalEdgesHideMethod a1) { return default; }
    internal static unsafe int* gfp(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe int* gfq(global::mcsMesh* a0, bool a1, int a2, int a3) { return default; }
    internal static unsafe int* gfr(global::mcsMesh* a0, int a1, int a2) { return default; }
    internal static unsafe void hcp(global::McSubentIdData* a0, int a1) { }
    internal static unsafe global::Pelvira.McStreamIdsWatcherCPP* heg(global::Pelvira.McStreamIdsWatcherCPP* a0, global::Pelvira.McStreamIdsWatcher a1) { return default; }
    internal static unsafe void hpn(global::gj* a0, global::__MCSPOSITION** a1, global::McsStringW** a2, global::MCSVariant** a3) { }
    internal static unsafe global::McsStringW* hpt(global::fz* a0, int a1) { return default; }
    internal static unsafe global::McGeVector3d* hpu(global::gc* a0, long a1) { return default; }
    internal static unsafe global::McGePoint3d* hpv(global::gn* a0, long a1) { return default; }
    internal static unsafe global::McsEntityGeometry* hpw(global::gm* a0, int a1) { return default; }
    internal static unsafe global::mcsPline3d* hpx(global::gl* a0, int a1) { return default; }
    internal static unsafe global::McGeSurface* hpz(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe global::McGeCurve3d* hqa(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe double* hqc(global::go* a0, long a1) { return default; }
    internal static unsafe global::CHoledArea* hqh(global::jb* a0, int a1) { return default; }
    internal static unsafe int* hqr(global::gp* a0, long a1) { return default; }
    internal static unsafe global::McGeCurveIndex* hqt(global::lu* a0, long a1) { return default; }
    internal static unsafe byte* hqw(global::md* a0, long a1) { return default; }
    internal static unsafe long* hqx(global::me* a0, long a1) { return default; }
    internal static unsafe void hye(void* a0, global::mcsMesh* a1) { }
    internal static unsafe global::Pelvira.hresult hyx(global::mcsHatch* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult hyy(global::mcsHatch* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult hzc(global::mcsDimArrow* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult hzd(global::mcsDimArrow* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult hzk(global::mcsArrow* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult hzl(global::mcsArrow* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe bool hzn(global::McsEntityGeometry* a0, global::McsEntityGeometry* a1) { return default; }
    internal static unsafe void hzu(global::McsEntityGeometry* a0, int a1) { }
    internal static unsafe void hzv(global::McsEntityGeometry* a0, global::EntityGeometryTypeEnum a1) { }
    internal static unsafe global::EntityGeometryTypeEnum hzw(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void iac(global::McsEntityGeometry* a0, global::McsEntityGeometry* a1, global::McMatchPropEnum a2) { }
    internal static unsafe void iae(global::McsEntityGeometry* a0, global::McGeCurve3d* a1) { }
    internal static unsafe void iaf(global::McsEntityGeometry* a0) { }
    internal static unsafe void iah(global::McsEntityGeometry* a0, global::Mc3dImage* a1) { }
    internal static unsafe double ibe(global::mcsTorus* a0) { return default; }
    internal static unsafe double ibf(global::mcsTorus* a0) { return default; }
    internal static unsafe global::McGeCircArc3d* ibg(global::mcsTorus* a0) { return default; }
    internal static unsafe global::Pelvira.hresult ibh(global::mcsTorus* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult ibi(global::mcsTorus* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe void ibj(global::mcsTorus* a0, global::McGeCircArc3d* a1, double a2) { }
    internal static unsafe void ibk(void* a0, global::mcsTorus* a1) { }
    internal static unsafe double ibt(global::mcsCone* a0) { return default; }
    internal static unsafe double ibv(global::mcsCone* a0) { return default; }
    internal static unsafe double ibx(global::mcsCone* a0) { return default; }
    internal static unsafe double iby(global::mcsCone* a0) { return default; }
    internal static unsafe global::Pelvira.hresult icb(global::mcsCone* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult icc(global::mcsCone* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe double icl(global::mcsCylinder* a0) { return default; }
    internal static unsafe double icm(global::mcsCylinder* a0) { return default; }
    internal static unsafe global::Pelvira.hresult ico(global::mcsCylinder* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult icp(global::mcsCylinder* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe void icr(void* a0, global::mcsCylinder* a1) { }
    internal static unsafe bool icz(global::mcsSphere* a0, global::mcsSphere* a1) { return default; }
    internal static unsafe bool ida(global::mcsSphere* a0, global::mcsSphere* a1) { return default; }
    internal static unsafe double ide(global::mcsSphere* a0) { return default; }
    internal static unsafe global::Pelvira.hresult idf(global::mcsSphere* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult idg(global::mcsSphere* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe void idi(void* a0, global::mcsSphere* a1) { }
    internal static unsafe bool idq(global::mcsPline3d* a0) { return default; }
    internal static unsafe double ieb(global::mcsPline3d* a0) { return default; }
    internal static unsafe void iee(global::mcsPline3d* a0, void* a1) { }
    internal static unsafe uint ief(global::mcsPline3d* a0) { return default; }
    internal static unsafe void ieh(global::mcsPline3d* a0, double a1) { }
    internal static unsafe bool iey(global::mcsPline3d* a0, uint a1, double a2) { return default; }
    internal static unsafe bool iez(global::mcsPline3d* a0) { return default; }
    internal static unsafe bool ife(global::mcsPline3d* a0) { return default; }
    internal static unsafe bool iff(global::mcsPline3d* a0) { return default; }
    internal static unsafe bool ifg(global::mcsPline3d* a0) { return default; }
    internal static unsafe bool ifh(global::mcsPline3d* a0) { return default; }
    internal static unsafe bool ifq(global::mcsPline3d* a0, uint a1) { return default; }
    internal static unsafe bool ifs(global::mcsPline3d* a0, uint a1, double a2, double a3) { return default; }
    internal static unsafe void ift(global::mcsPline3d* a0, double a1) { }
    internal static unsafe bool ifw(global::mcsPline3d* a0, int a1, double a2, double a3) { return default; }
    internal static unsafe bool ifx(global::mcsPline3d* a0, int a1, double a2) { return default; }
    internal static unsafe long ify(global::mcsPline3d* a0, uint a1) { return default; }
    internal static unsafe bool ifz(global::mcsPline3d* a0, uint a1, long a2) { return default; }
    internal static unsafe double iga(global::mcsPline3d* a0, uint a1) { return default; }
    internal static unsafe bool igb(global::mcsPline3d* a0, uint a1, double a2) { return default; }
    internal static unsafe void igc(global::mcsPline3d* a0, void* a1) { }
    internal static unsafe void* igd(global::mcsPline3d* a0, uint a1) { return default; }
    internal static unsafe bool ige(global::mcsPline3d* a0, uint a1, void* a2, ulong a3) { return default; }
    internal static unsafe bool ige(global::mcsPline3d* a0, uint a1, void* a2, void* a3) { return default; }
    internal static unsafe void igf(global::mcsPline3d* a0, bool a1, uint a2) { }
    internal static unsafe void igj(global::mcsPline3d* a0, uint a1, global::mcsPline3dVertex* a2) { }
    internal static unsafe void ign(global::mcsPline3d* a0, uint a1) { }
    internal static unsafe global::Pelvira.hresult igo(global::mcsPline3d* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe global::Pelvira.hresult igp(global::mcsPline3d* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe bool ihi(global::mcsBoundBlock* a0, global::mcsBoundBlock* a1) { return default; }
    internal static unsafe void ihj(global::mcsBoundBlock* a0, double a1) { }
    internal static unsafe void ihk(global::mcsBoundBlock* a0, double a1) { }
    internal static unsafe bool iib(global::mcsBoundBlock* a0) { return default; }
    internal static unsafe void iih(global::mcsBoundBlock* a0, double a1) { }
    internal static unsafe void iik(global::mcsBoundBlock* a0) { }
    internal static unsafe void iin(global::mcsBoundBlock* a0) { }
    internal static unsafe bool iio(global::mcsBoundBlock* a0) { return default; }
    internal static unsafe int iiu(global::mcsBoundBlock* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe int iiv(global::mcsBoundBlock* a0, global::IMcsStream* a1) { return default; }
    internal static unsafe void iix(global::McGePosition3d* a0, double a1, double a2, double a3) { }
    internal static unsafe double ijc(global::McGeTol* a0) { return default; }
    internal static unsafe void iju(global::McGeKnotVector* a0, int a1) { }
    internal static unsafe int ijv(global::McGeKnotVector* a0) { return default; }
    internal static unsafe void ijw(global::McGeKnotVector* a0, int a1) { }
    internal static unsafe int ijx(global::McGeKnotVector* a0) { return default; }
    internal static unsafe void ijy(global::McGeKnotVector* a0, int a1) { }
    internal static unsafe int ijz(global::McGeKnotVector* a0) { return default; }
    internal static unsafe bool ika(global::McGeKnotVector* a0) { return default; }
    internal static unsafe int ikb(global::McGeKnotVector* a0) { return default; }
    internal static unsafe void ikd(global::McGeKnotVector* a0, double a1, double a2) { }
    internal static unsafe void ike(global::McGeKnotVector* a0, global::McGeKnotVector* a1, double a2) { }
    internal static unsafe int ike(global::McGeKnotVector* a0, double a1) { return default; }
    internal static unsafe void ikf(global::McGeKnotVector* a0, double a1) { }
    internal static unsafe void ikg(global::McGeKnotVector* a0, int a1, double a2, int a3) { }
    internal static unsafe void ikh(global::McGeKnotVector* a0, int a1, int a2) { }
    internal static unsafe void iki(global::McGeKnotVector* a0, int a1) { }
    internal static unsafe void ikj(global::McGeKnotVector* a0) { }
    internal static unsafe bool ikk(global::McGeKnotVector* a0, double a1) { return default; }
    internal static unsafe bool ikl(global::McGeKnotVector* a0, double a1) { return default; }
    internal static unsafe int iko(global::McGeKnotVector* a0) { return default; }
    internal static unsafe int ikp(global::McGeKnotVector* a0, int a1) { return default; }
    internal static unsafe double ikq(global::McGeKnotVector* a0) { return default; }
    internal static unsafe double ikr(global::McGeKnotVector* a0) { return default; }
    internal static unsafe bool iks(global::McGeKnotVector* a0, global::McGeKnotVector* a1) { return default; }
    internal static unsafe global::McGeKnotVector* ikt(global::McGeKnotVector* a0, double a1) { return default; }
    internal static unsafe global::McGeKnotVector* ikt(global::McGeKnotVector* a0, int a1, int a2, double a3) { return default; }
    internal static unsafe void iku(global::McGeKnotVector* a0) { }
    internal static unsafe void ikv(global::McGeKnotVector* a0, global::McGeKnotVector* a1) { }
    internal static unsafe void iky(global::McGeTol* a0, double a1, double a2) { }
    internal static unsafe uint ikz(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe global::mcsComplexWorkID* ilb(global::mcsComplexWorkID* a0, global::mcsComplexWorkID* a1) { return default; }
    internal static unsafe global::mcsComplexWorkID* ilb(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe void* img(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imj(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imk(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imm(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imn(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imq(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe void* imr(global::McsEntityGeometry* a0) { return default; }
    internal static unsafe bool imu(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe double ira(global::McGeTol* a0) { return default; }
    internal static unsafe bool isa(global::McSubentId* a0) { return default; }
    internal static unsafe bool isc(global::McSubentId* a0, global::McSubentId* a1) { return default; }
    internal static unsafe global::McSubentId* isd(global::McSubentId* a0, global::McSubentId* a1) { return default; }
    internal static unsafe global::McSubentId* isd(global::McSubentId* a0) { return default; }
    internal static unsafe bool isg(global::McSubentIdData* a0, global::McSubentIdData* a1) { return default; }
    internal static unsafe bool isi(global::McSubentIdData* a0) { return default; }
    internal static unsafe bool isq(global::mcsComplexWorkID* a0, global::mcsComplexWorkID* a1) { return default; }
    internal static unsafe bool isr(global::mcsComplexWorkID* a0, global::mcsComplexWorkID* a1) { return default; }
    internal static unsafe void iss(global::mcsComplexWorkID* a0, global::McSubentIdData* a1) { }
    internal static unsafe void ist(global::mcsComplexWorkID* a0) { }
    internal static unsafe global::McSubentIdData* isw(global::mcsComplexWorkID* a0, bool a1) { return default; }
    internal static unsafe void isx(global::McSubentIdData* a0) { }
    internal static unsafe global::Pelvira.RefKeyFEV isy(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe global::McSubentTypeEnum isz(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe bool itc(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe bool itd(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe bool iul(global::mcsComplexWorkID* a0, global::mcsComplexWorkID* a1) { return default; }
    internal static unsafe bool ium(global::mcsComplexWorkID* a0) { return default; }
    internal static unsafe bool loadCircArcFromMS(global::IMcsStream* a0, global::McGeCircArc3d* a1) { return default; }
    internal static unsafe bool loadEllipArcFromMS(global::IMcsStream* a0, global::McGeEllipArc3d* a1) { return default; }
    internal static unsafe bool loadLineFromMS(global::IMcsStream* a0, global::McGeLine3d* a1) { return default; }
    internal static unsafe bool loadLineSegFromMS(global::IMcsStream* a0, global::McGeLineSeg3d* a1) { return default; }
    internal static unsafe global::Pelvira.hresult loadNurbSurfFromMS(global::IMcsStream* a0, global::McGeNurbSurface* a1) { return default; }
    internal static unsafe global::Pelvira.hresult loadPlaneFromMS(global::IMcsStream* a0, global::McGePlane* a1) { return default; }
    internal static unsafe void memmove(sbyte* a0, sbyte* a1, nuint a2) { }
    internal static unsafe void* @new(ulong a0) { return default; }
    internal static unsafe bool saveCircArc2MS(global::IMcsStream* a0, global::McGeCircArc3d* a1) { return default; }
    internal static unsafe bool saveEllipArc2MS(global::IMcsStream* a0, global::McGeEllipArc3d* a1) { return default; }
    internal static unsafe bool saveLine2MS(global::IMcsStream* a0, global::McGeLine3d* a1) { return default; }
    internal static unsafe bool saveLineSeg2MS(global::IMcsStream* a0, global::McGeLineSeg3d* a1) { return default; }
    internal static unsafe global::Pelvira.hresult saveNurbSurf2MS(global::IMcsStream* a0, global::McGeNurbSurface* a1) { return default; }
    internal static unsafe global::Pelvira.hresult savePlane2MS(global::IMcsStream* a0, global::McGePlane* a1) { return default; }
    internal static unsafe double EntityGeometry_distanceTo(global::McsEntityGeometry* a0, global::Pelvira.Geometry.Point3d a1, bool a2) { return default; }
}
internal partial class Module1
{
    internal static unsafe void BoundBlock_mergeWith(global::mcsBoundBlock* a0, global::mcsBoundBlock* a1) { }
}
