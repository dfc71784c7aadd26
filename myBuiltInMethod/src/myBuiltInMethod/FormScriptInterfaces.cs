/*
 * Keeps a name-keyed registry of form controls and tool-strip items for scripts, plus a text box
 * that cls clears. Adding under an existing key replaces the old entry, and the keyless Add
 * overloads use a control's Name or an item's Text as the key. GetCont returns null for unknown
 * keys, and GetFormControlDictionary hands out the live dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace myBuiltInMethod
{
	//************************************************************
	//
	// Interfaceの定義
	//
	//************************************************************

	public class FormScriptInterfaces
	{
		public Dictionary<string,object> FormControlDic;
		public TextBox infoTextBox;

		public FormScriptInterfaces()
		{
			this.FormControlDic = new Dictionary<string, object>();
		}

		public void Add(string key, Control control)
		{
			if (this.FormControlDic.ContainsKey(key))
				this.FormControlDic.Remove(key);
			this.FormControlDic.Add(key, control);
		}
		public void Add(string key, ToolStripItem stripItem)
		{
			if (this.FormControlDic.ContainsKey(key))
				this.FormControlDic.Remove(key);
			this.FormControlDic.Add(key, stripItem);
		}

		public void Add(Control control)
		{
			string key = control.Name;
			// Only a null key is rejected here.
			if (key == null)
				throw new ArgumentException("コントロールに名前がありません");
			Add(key, control);
		}
		public void Add(ToolStripItem stripItem)
		{
			string key = stripItem.Text;
			if (key == null)
				throw new ArgumentException("コントロールに名前がありません");
			Add(key, stripItem);
		}

		public void SetInfoTextBox(TextBox info)
		{
			this.infoTextBox = info;
		}
		
		[ExportMethod("")]
		public void cls()
		{
			// Throws if SetInfoTextBox was never called, since infoTextBox starts as null.
			this.infoTextBox.Text = "";
		}

		public object GetCont(string key)
		{
			if (!this.FormControlDic.ContainsKey(key))
				return null;
			
			return this.FormControlDic[key];
		}


		public Dictionary<string, object> GetFormControlDictionary()
		{
			return this.FormControlDic;
		}

	}

}
