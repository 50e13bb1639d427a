/*
 * File selection contract like IDataFileSelect, sharing its FileSelectState values, three button
 * actions and entered text. It has MoveListBoxIndex to shift the list selection up or down, and no
 * PressBtn.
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
    public interface IJourneysFileSelect : IAppView
    {
        Action VALBERIOBtn1Up { get; set; }

        Action VALBERIOBtn2Up { get; set; }

        Action VALBERIOBtn3Up { get; set; }

        string EnteredText { get; set; }

        void CreateListBox(List<string> files, System.Drawing.Color select);

        void MoveListBoxIndex(bool down);

        ArrayList GetItems();

        int GetSelectedIndex();

        void Init(string friendlyName, System.Drawing.Color RGBMain, System.Drawing.Color select);

        void SetFiles(List<string> files);

        void SetState(FileSelectState state, string titleTxt, string btnTxt1, string btnTxt2, string btnTxt3);

        void SetBarcode(string txt);
    }
}
