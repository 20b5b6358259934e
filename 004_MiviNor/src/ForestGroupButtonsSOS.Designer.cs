namespace MiviNor
{
    /// <summary>
    /// Klasa umieszcza przyciski w kolekcji
    /// </summary>
    public partial class ForestGroupButtonsSOS : ForestUserControl
    {
        /// <summary>
        /// Wymagane oznaczenie generatora zdarzen
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Czyści wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zasoby zarządzane powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta składników

        /// <summary>
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ForestGroupButtons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ForestGroupButtons";
            this.Size = new System.Drawing.Size(296, 344);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
