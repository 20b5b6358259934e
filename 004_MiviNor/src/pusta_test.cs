using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    ///  Control definitnie TESTOWY
    /// </summary>
    public partial class pusta_test : UserControl
    {
        public pusta_test()
        {
            // Creates and lays out the sample controls; their fields stay null before this.
            InitializeComponent();
        }
    }
}
