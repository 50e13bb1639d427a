/*
 * Holds a component container created at construction; Dispose releases it before the base
 * disposal when disposing is true.
 */
using System.Windows.Forms;
using System.ComponentModel;
using VALBERIO.DashUI;

namespace VALBERIO.QuickBooks {
  public class QuickBooks:VALBERIOApp {
    private IContainer components=null;

    public QuickBooks() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if(disposing && (components!=null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
  }
}
