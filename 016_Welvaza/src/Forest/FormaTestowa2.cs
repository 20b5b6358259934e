/*
 * Test dialog on top of ForestDialog whose controls and event wiring come from the designer part;
 * button1 closes the dialog through the base class.
 */
using System;
using System.Windows.Forms;
using Forest.Presenter.Base;
using Forest.Common;
using Forest.BazaDanych;
using MiviNor;
using BidirectionalShare;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using Forest.Fiskalizacja;
using System.Net.NetworkInformation;
using System.Net.Mail;
using System.CodeDom.Compiler;
using Forest.Licencje;
using Forest;
using System.Xml.Serialization;
using System.Xml.Schema;
using Forest.Common.DB;
using System.Collections.Concurrent;

namespace Forest
{
    public partial class FormaTestowa2 : ForestDialog
    {
        public FormaTestowa2()
        {
            // Must run first, since it creates button1 and c_zwaz and attaches their click
            // handlers.
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Closing goes through the base-class F_zamknijDialog.
            F_zamknijDialog();
        }

        private void c_zwaz_Click(object sender, EventArgs e)
        {
            
        }

    }
}
