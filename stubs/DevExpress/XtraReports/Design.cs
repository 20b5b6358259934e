// Stand-in for DevExpress.XtraReports.Design (the report designer's control designers and smart tags).
using System;
using System.ComponentModel.Design;

namespace DevExpress.XtraReports.Design
{
    public class BandMouseEventArgs : EventArgs
    {
    }

    public class XRControlDesigner : ComponentDesigner
    {
        /// <summary>The smart-tag lists, as the subclass registers them.</summary>
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                DesignerActionListCollection listy = new DesignerActionListCollection();
                RegisterActionLists(listy);
                return listy;
            }
        }

        protected virtual void RegisterActionLists(DesignerActionListCollection list)
        {
        }

        public virtual void HandleDoubleClick(object sender, BandMouseEventArgs e)
        {
        }
    }

    public class XRControlBaseDesignerActionList : DesignerActionList
    {
        protected XRControlDesigner designer;

        public XRControlBaseDesignerActionList(XRControlDesigner owner) : base(owner.Component)
        {
            designer = owner;
        }
    }
}
