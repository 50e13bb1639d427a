/*
 * Defines the states of a file selection screen and the view contract that drives it. The view
 * holds a list of file names, three soft buttons whose release actions the caller assigns, and
 * entered or scanned text. One SetState call switches the state, the title and all three button
 * captions together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Values are explicit from 0 to 5, so a cast to int gives each state a fixed number.
    /// </summary>
    public enum FileSelectState : int
    {
        SelectName = 0,
        AppendOrClear = 1,
        EnterName = 2,
        ConfirmClear = 3,
        ConfirmDelete = 4,
        FailedOpen = 5
    }

    public interface IDataFileSelect : IAppView
    {
        Action VALBERIOBtn1Up { get; set; }

        Action VALBERIOBtn2Up { get; set; }

        Action VALBERIOBtn3Up { get; set; }

        string EnteredText { get; set; }

        void CreateListBox(List<string> files, System.Drawing.Color select);

        ArrayList GetItems();

        int GetSelectedIndex();

        void Init(string friendlyName, System.Drawing.Color RGBMain, System.Drawing.Color select);

        void PressBtn(int num);

        void SetFiles(List<string> files);
        void SetState(FileSelectState state, string titleTxt, string btnTxt1, string btnTxt2, string btnTxt3);

        void SetBarcode(string txt);

    }
}
