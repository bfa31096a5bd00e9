using McNet3dCmnObjects;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Topology;

namespace McNet3dCmnObjects {
    /// <summary>
    /// Состояние сварки.
    /// </summary>
    class EditingState {
	    //флаг отображения курсора
        public bool chosing;
		//флаг, когда пользователь тянет конец шва
        public bool fromStart;
		//значение параметра, который необходимо закрепить
		public double fixParam;
		private Weld chooseWeld;
		//перемещаемый шов
        public Weld ChooseWeld { get {
	            // Returns a new empty Weld rather than null, so callers never see null; changes to
	            // it are not kept.
	            if (chooseWeld == null) return new Weld();
	            return chooseWeld;
            } set { chooseWeld = value; } }
        //удалённый шов, необходим для перемещения шва
        public Weld mDeletedWeld;

        public EditingState() {
            chosing = true;
            fromStart = false;
        }
    }
}
