/*
 * Declares the shared contracts for UI controls. IBase supplies display text and a tag, IControl
 * extends it with disposal, input events, layout and visibility members, and ICFButton adds a
 * selection colour. The owner-draw delegate and enums describe how list items are painted.
 */
using VALBERIO.Common;
using System;
using System.Drawing;
  using System.Windows;
  using System.Windows.Forms;
  using Microsoft.CSharp;

namespace VALBERIO.Common {
	// =============================
	// Datentypen
	// =============================

	public interface IBase {
      /// <summary>
      /// Enthält den aktuellen Anzeige-Text im Object
      /// </summary>
      string Text{get;set;}
      /// <summary>
      /// Wert der gesetzt werden kann, um eigene Daten dem Objekt zu hinterlegen
      /// </summary>
      object Tag{get;set;}
	}

	/// <summary>
	/// ICFListItem does not derive from IBase, so list items declare Text and Tag on their own.
	/// </summary>
	public interface ICFListItem {
      bool Checked{get;set;}
      object Tag{get;set;}
      string Text{get;set;}
	}

	public interface IControl : IBase, IDisposable {
      event EventHandler DoubleClick;
      event EventHandler GotFocus;
      event EventHandler LostFocus;
      event System.Windows.Forms.KeyPressEventHandler KeyPress;
      event KeyEventHandler KeyUp;
      event MouseEventHandler MouseMove;
      event MouseEventHandler MouseUp;

	  /// <summary>
	  /// Together with InvokeRequired, this lets callers move work onto the control's thread.
	  /// </summary>
	  IAsyncResult BeginInvoke(Delegate method);
      void BringToFront();

	  bool Enabled{ get; set; }
	  bool Focus();
      bool IsFocused { get; }

	  Font Font{ get; set;}

      Color BackColor{ get; set; }
      
      Color ForeColor{ get; set; }
      bool InvokeRequired { get; }
      int Height { get; set; }
      Point Location{ get; set; }
      void Hide();
      void SendToBack();
      void Show();
      Size Size { get; set; }
      int TabIndex { get; set; }
      bool TabStop { get; set; }

      bool Visible { get; set; }
      int Width { get; set; }

      event EventHandler Click;
	
	}

	public interface ICFButton : IControl {

		Color SelectColor{ get; set;}
	}

	//WinForm Items


	public delegate void DrawItemEventHandler(object sender,DrawItemEventArgs e);

	/// <summary>
	/// The values are powers of two, so states can be combined with bitwise OR; for example,
	/// Selected | Focus gives 17.
	/// </summary>
	public enum DrawItemState {
		None = 0,
		Selected = 1,
		Disabled = 4,
		Focus = 16
	}

	public enum DrawMode {
		Normal,
		OwnerDrawFixed
	}
}
