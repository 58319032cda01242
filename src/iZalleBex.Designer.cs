namespace ZalleBex
{
    partial class iZalleBex
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de componentes

        private void InitializeComponent()
        {
            this.eventLogZalleBex = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLogZalleBex)).BeginInit();
            //
            // eventLogZalleBex
            //
            this.eventLogZalleBex.Log = "ZalleBex";
            this.eventLogZalleBex.Source = "ZalleBex";
            this.eventLogZalleBex.EntryWritten += new System.Diagnostics.EntryWrittenEventHandler(this.eventLogZalleBex_EntryWritten);
            //
            // iZalleBex
            //
            this.ServiceName = "TORDABEX_Kunak";
            ((System.ComponentModel.ISupportInitialize)(this.eventLogZalleBex)).EndInit();

        }

        #endregion

        private System.Diagnostics.EventLog eventLogZalleBex;
    }
}
