/*
 * Designer support for CustomSubReportControl. The designer replaces the default action list with
 * one that exposes only ReportSource, and it ignores double-clicks. ReportSource is edited through
 * a drop-down list of graphic templates taken from ManagerRaportow. Picking a template builds a
 * subreport from it and records the template name on the control, so OnReportInitialize can
 * rebuild it at run time. The new subreport becomes the property value.
 */
using System;
using DevExpress.XtraReports.Design;
using System.ComponentModel.Design;
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace EdytorRaportow
{
  public class CustomSubReportDesigner : XRControlDesigner
  {
    protected override void RegisterActionLists(DesignerActionListCollection list)
    {
      list.Add(new CustomActionList(this));
    }

    /// <summary>
    /// The body is empty and does not call the base method, so double-clicking the control in the
    /// designer does nothing.
    /// </summary>
    public override void HandleDoubleClick(object sender, BandMouseEventArgs e)
    {
    }
  }

  public class CustomActionList : XRControlBaseDesignerActionList
  {
    public CustomActionList(XRControlDesigner owner) : base(owner)
    {
    }

    [Editor(typeof(CustomUIEditor), typeof(UITypeEditor))]
    public XtraReport ReportSource
    {
      // Both accessors cast the designed component to CustomSubReportControl, so this list only
      // works for that control type.
      get { return ((CustomSubReportControl)Component).ReportSource; }
      set { ((CustomSubReportControl)Component).ReportSource = value; }
    }

    public override DesignerActionItemCollection GetSortedActionItems()
    {
      DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
      // Without a designer, the smart tag shows no items.
      if (designer == null)
        return actionItems;
      actionItems.Add(new DesignerActionPropertyItem("ReportSource", "Report source", "",
        "The source of the subreport"));
      return actionItems;
    }
  }

  public class CustomUIEditor : UITypeEditor
  {
    /// <summary>
    /// Kept in a field so listBox_SelectedIndexChanged can close the drop-down that EditValue
    /// opened.
    /// </summary>
    IWindowsFormsEditorService edSvc;

    //czy uzytkownik wybral szablon z listy
    bool wybrano;

    //ustawienie trybu edytora na DropDown
    public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,IServiceProvider provider,object  value)
    {
      edSvc =
       provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

      ListBox lb = new ListBox(); // Create a new ListBox.

      lb.DataSource = SOS.Forms.EdytorWydrukow.ManagerRaportow.ZwrocGraficzneSzablonyWydruku();
      lb.DisplayMember = "Nazwa";
      lb.SelectionMode = SelectionMode.One;
      // Binding the DataSource may preselect the first item. Resetting to -1 and clearing wybrano
      // before the handler is attached means only a click by the user counts as a choice.
      lb.SelectedIndex = -1;
      wybrano = false;
      lb.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);

      // Blocks until the drop-down closes, either through the selection handler or when the user
      // dismisses it.
      edSvc.DropDownControl(lb); 

      //odczytaj szablon podraportu
      Forest.Obiekty.SzablonWydruku szablonPodraportu = (Forest.Obiekty.SzablonWydruku)lb.SelectedItem;
      // If the list closes without a choice, the current ReportSource is returned unchanged.
      if (!wybrano || szablonPodraportu == null)
        return value;
      SOS.Forms.EdytorWydrukow.Podraport podraport = SOS.Forms.EdytorWydrukow.ManagerRaportow.ZwrocPodraport(szablonPodraportu);

      CustomSubReportControl csrc = ((CustomSubReportControl)context.Instance);
      // The template name is stored so the subreport can be rebuilt from the same template when
      // the report initializes.
      csrc.SubReportName = szablonPodraportu.Nazwa;
      return podraport;
    }

    private void listBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      wybrano = true;
      edSvc.CloseDropDown();
    }

    private void listBox_SelectedValueChanged(object sender, EventArgs e)
    {
      edSvc.CloseDropDown();
    }
  }
}
