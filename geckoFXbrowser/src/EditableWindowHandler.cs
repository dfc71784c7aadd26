/*
 * Wraps one root menu item so its entries can be edited in an EditableWindow and its submenu
 * rebuilt from the object array stored in its Tag. BuildMenu replaces every dropdown item with
 * those built by menuMaker, wiring clicks to the caller's handler or, when none is given, to
 * GeneralEventHandler.
 */
using System;
using System.Windows.Forms;
namespace geckoFXbrowser {
	// add user addedits start
	public class EditableWindowHandler {
		public EditableWindowHandler(ToolStripMenuItem targetRootMenuItem) {
			this.targetRootMenuItem = targetRootMenuItem;
		}
		ToolStripMenuItem targetRootMenuItem;
		/// <summary>
		/// Shows the editable window for the target menu item.
		/// </summary>
		/// <param name="title">title for editable window</param>
		/// <param name="skipwords">words list for EditableWindow</param>
		/// <param name="delim">delimiter for ToolStripMenuItem.ToString()</param>
		/// <param name="separatorConst">separatorConst const for ToolStripMenuItem.ToString()</param>
		public void Show(string title, string[] skipwords = null, char delim = '\t', string separatorConst = "------") {
			var ew = new EditFavorite.EditableWindow(targetRootMenuItem);
			ew.showWindow(title, skipwords, delim, separatorConst);

		}
		EventHandler myHandler;
		/// <summary>
		///  only build menu
		/// </summary>
		public void BuildMenu(EventHandler Handler) {
			// Without a Tag there is nothing to rebuild, so the existing submenu is left
			// untouched.
			if (targetRootMenuItem.Tag == null) return;
			if (Handler == null) {
				myHandler = GeneralEventHandler;
			}
			else {
				myHandler = Handler;
			}
			var arrayObjs =(object[])targetRootMenuItem.Tag;
			var result = new EditFavorite.menuMaker().MakeMenu(arrayObjs, '\t', myHandler, "------");
			// Items are copied to an array first, because adding a ToolStripItem to another menu
			// takes it out of result's collection.
			var newItems = new ToolStripItem[result.DropDownItems.Count];
			result.DropDownItems.CopyTo(newItems, 0);
			var olds = new ToolStripItem[targetRootMenuItem.DropDownItems.Count];
			targetRootMenuItem.DropDownItems.CopyTo(olds, 0);
			targetRootMenuItem.DropDownItems.Clear();
			foreach (var old in olds) old.Dispose();
			targetRootMenuItem.DropDownItems.AddRange(newItems);
		}
		public void GeneralEventHandler(object o, EventArgs e) {
			var s = o as ToolStripMenuItem;
			if (s != null) {
				// Entries without a Tag do nothing when clicked.
				if (s.Tag != null) MessageBox.Show(s.Tag.ToString());
			}
		}
	}
}
// add user addedits end
