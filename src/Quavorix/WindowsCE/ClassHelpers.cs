namespace Quavorix.WindowsCE {
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using Borland.Delphi;

    [TClassHelper(typeof(Control))]
    [ComVisible(false)]
    public class ControlHelper : TClassHelperBase {
    }

    [TClassHelper(typeof(Form))]
    [ComVisible(false)]
    public class FormHelper : TClassHelperBase {
    }

    [TClassHelper(typeof(ComboBox.ObjectCollection))]
    [ComVisible(false)]
    public class ComboBox_ObjectCollectionHelper : TClassHelperBase {
    }
}
