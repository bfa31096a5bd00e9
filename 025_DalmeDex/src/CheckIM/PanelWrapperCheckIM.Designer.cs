namespace DalmeDex.CheckIM {
    public class PanelWrapperCheckIM : System.Windows.Forms.UserControl, Pelvira.DataServices.IMgdBaseDialog {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vars
        private System.Windows.Forms.Integration.ElementHost elementHost;
        #endregion
        public PanelWrapperCheckIM(out CheckIMWindow checkIMWindow) {
            InitializeComponent();
            CheckIMWindow window = new CheckIMWindow(this);
            elementHost.Child = window;

            checkIMWindow = window;
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">true, если управляемый ресурс должен быть удален; иначе false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(175, 173);
            this.elementHost.TabIndex = 0;
            // 
            // PanelWrapperCheckIM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "PanelWrapperCheckIM";
            this.Size = new System.Drawing.Size(175, 173);
            this.ResumeLayout(false);

        }
        #endregion
        public nint GetHandle() {
            return Handle; // window handle
        }
        public bool OnEvent(int Event, object param1, object param2) {
            return false;
        }
        protected override void OnResize(System.EventArgs e) {
            base.OnResize(e);
            // force ElementHost Render
            if (elementHost != null)
                elementHost.Invalidate(true);
        }
    }
}
