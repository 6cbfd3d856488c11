using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for DragableList.
	/// </summary>
	public class DragableList : System.Windows.Forms.ListView
	{
		private DataGroupingPanel myParent;

		private int grpNo;           

		private int lastColumnClicked;

		/// <summary>
		/// Property to get/set the group No
		/// </summary>
		public int GrpNo
		{
			get { return this.grpNo; }
			set { this.grpNo = value; }
		}

		/// <summary>
		/// Property to get/set the parent
		/// </summary>
		public DataGroupingPanel MyParent
		{
			get { return this.myParent; }
			set { this.myParent = value; }
		}

		/// <summary>
		/// Property to get/set the last clicked column number
		/// </summary>
		public int LastColumnClicked
		{
			get { return this.lastColumnClicked; }
			set { this.lastColumnClicked = value; }
		}

		/// <summary>
		/// Eventhandler when an item in the listView is dragged
		/// </summary>
		/// <param name="e"></param>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);

			//Create a new dummy object, Cause DoDragDrop require not NULL object to work.
			object obj = new object();

			//Start to drag the Item
			base.DoDragDrop(obj, DragDropEffects.All);
			
			//Get the current Cursor position
			System.Drawing.Point cursor = System.Windows.Forms.Cursor.Position;

			//Get the control at the current Cursor position
			Control control = this.myParent.GetChildAtPoint(this.myParent.PointToClient(cursor));

			//Check, if we a really have a listView Control
			if (control != null && control.Name.Equals("groupBox1"))
			{
				control = control.GetChildAtPoint(control.PointToClient(cursor));
			}
				
			if (control == null || control == this)
			{
				return;
			}
			
			// Guards Substring, which throws on names shorter than 8 characters.
			if (control.Name.Length < 8)
			{
				return;
			}

			if (!control.Name.Substring(0,8).Equals("listView"))
			{
				return;
			}

			// Any control whose name starts with "listView" has to be a DragableList, or this cast
			// throws.
			DragableList list =(DragableList) control;

			foreach(ListViewItem lvw in this.SelectedItems)
			{
				// A ListViewItem can belong to only one ListView, so it is removed here before
				// Add.
				this.Items.Remove(lvw);
				
				list.Items.Add(lvw);
				
				// The group is keyed by the text of the item's first subitem.
				this.MyParent.DataGrouping.SetGroup(lvw.SubItems[0].Text, list.grpNo);
			}
		}
	}
}
