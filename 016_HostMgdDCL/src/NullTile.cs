/*
 * Supplies one shared ITile that does nothing: reads return an empty string or 0.0, writes and
 * mode or action calls are ignored, and event handlers are dropped. Code holding NullTile.Value
 * can therefore call any ITile member without a null check.
 */
namespace HostMgd.DCL
{
    public static class NullTile
    {
        private static NullTileClass nullTile = new NullTileClass();
        public static ITile Value { get { return nullTile; } }
        private class NullTileClass : ITile
        {
            public string GetTile() { return ""; }
            public string GetAttr(string attribute) { return ""; }
            public void SetTile(string newValue) {}
            public void ModeTile(int newMode) {}
            public void ActionTile(ActionTileEvent onTile, string Expr) {}
            public event ActionTileEvent OnActionTile { add {} remove {} }
            public string key { get { return ""; } set {} }
            public double width { get { return 0.0; } set {} }
            public double height { get { return 0.0; } set {} }
        }
    }
}
