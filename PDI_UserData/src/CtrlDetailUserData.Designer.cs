namespace PDI_UserData {
    partial class CtrlDetailUserData {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent() {
            this.SuspendLayout();
            //
            // CtrlDetailDiagnostics
            //
            this.Name = "CtrlDetailDiagnostics";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
