/*
 * A modal dialog that shows progress as two bars, outer and inner, each captioned "message current
 * of total", plus a free-text message line. ShowDialog starts the function given to
 * SetThreadFunction on a background thread, passes it the form, and then shows the dialog modally
 * until it is closed. The worker reports progress through the setter methods or the delegate
 * fields that the constructor binds to them. Each setter stores its value in a public field and
 * calls UpdateProgress, which rebuilds every label and bar from all the fields. Escape, once
 * confirmed, or End sets breakPressed, which the worker may read; CloseForm ends the dialog.
 */
namespace	Zalbetia	
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Imaging;
	using System.Threading;

	/// <summary>
	/// Zusammenfassung für DoubleProgress.
	/// </summary>
	public class DoubleProgress : System.Windows.Forms.Form
	{
	    	public RunMe runMe;
		/// <summary>
		/// runMe must be assigned, normally through SetThreadFunction, before ShowDialog runs,
		/// because StartThread calls it with no null check.
		/// </summary>
		public delegate void RunMe(DoubleProgress pb);

		public int outerTotal;
		public int innerTotal; 
		public int outerCurrent;
		public int innerCurrent;

		public string outerMessage;
		public string innerMessage;

		public string message;

		private System.Threading.Thread workerThread;

		public dSetInnerTotal		setInnerTotal;
		public dSetOuterTotal		setOuterTotal;
		public dSetInner			setInner;
		public dSetOuter			setOuter;
		public dSetInnerMessage		setInnerMessage;
		public dSetOuterMessage		setOuterMessage;
		public dCloseForm			closeForm;
		public dSetMessage			setMessage;

		public delegate void dSetInnerTotal( int innerTotal );
		public delegate void dSetOuterTotal( int outerTotal );
		public delegate void dSetInner( int inner );
		public delegate void dSetOuter( int outer );
		public delegate void dSetInnerMessage( string msg );
		public delegate void dSetOuterMessage( string msg );
		public delegate void dCloseForm( );
		public delegate void dSetMessage( string message );

		/// <summary>
		/// Setting a new total resets the current count to zero, so the bar never holds a Value
		/// above its new Maximum. For example, 10 of 10 followed by SetInnerTotal(5) shows 0 of 5.
		/// </summary>
		public void SetInnerTotal( int innerTotal )
		{
			this.innerCurrent	= 0;
			this.innerTotal		= innerTotal;
			UpdateProgress( );
		}

		public void SetOuterTotal( int outerTotal )
		{
			this.outerCurrent	= 0;
			this.outerTotal		= outerTotal;
			UpdateProgress( );
		}

		/// <summary>
		/// inner should stay between 0 and innerTotal, or the ProgressBar.Value assignment in
		/// UpdateProgress throws ArgumentOutOfRangeException.
		/// </summary>
		public void SetInner( int inner )
		{
			this.innerCurrent = inner;
			UpdateProgress( );
		}

		public void SetOuter( int outer )
		{
			this.outerCurrent = outer;
			UpdateProgress( );
		}

		public void SetInnerMessage( string msg )
		{
			this.innerMessage = msg;
			UpdateProgress( );
		}

		public void SetOuterMessage( string msg )
		{
			this.outerMessage = msg;
			UpdateProgress( );
		}

		public void SetMessage( string message )
		{
			this.message = message;
			UpdateProgress( );
		}


		public void CloseForm( )
		{
			this.Close( );
		}


		/// <summary>
		/// This touches controls, so it has to run on the form's UI thread. Maximum is assigned
		/// before Value, so a count above the old maximum is accepted. For example, outerMessage
		/// "Pass" with 2 of 5 shows "Pass 2 of 5".
		/// </summary>
		public void UpdateProgress( )
		{
			label_outer.Text	= outerMessage +" "+ outerCurrent +" of "+ outerTotal;
			label_inner.Text	= innerMessage +" "+ innerCurrent +" of "+ innerTotal;

			progress_outer.Maximum	= outerTotal;
			progress_outer.Value	= outerCurrent;

			progress_inner.Maximum	= innerTotal;
			progress_inner.Value	= innerCurrent;

			label_message.Text	= message;
		}

		public bool breakPressed = false;
	
		private System.Windows.Forms.Label label_outer;

		private System.Windows.Forms.ProgressBar progress_outer;
		private System.Windows.Forms.ProgressBar progress_inner;

		private System.Windows.Forms.Label label_message;
		private System.Windows.Forms.Label label_inner;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DoubleProgress()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

		    this.setInnerTotal		= new dSetInnerTotal(SetInnerTotal);
		    this.setOuterTotal		= new dSetOuterTotal(SetOuterTotal);
		    this.setInner			= new dSetInner(SetInner);
		    this.setOuter			= new dSetOuter(SetOuter);
		    this.setInnerMessage	= new dSetInnerMessage(SetInnerMessage);
		    this.setOuterMessage	= new dSetOuterMessage(SetOuterMessage);
		    this.setMessage			= new dSetMessage(SetMessage);
		    this.closeForm			= new dCloseForm(CloseForm);

		    this.outerTotal			= 0;
		    this.innerTotal			= 0;
		    this.outerCurrent		= 0;
		    this.innerCurrent		= 0;
		    this.outerMessage		= "";
		    this.innerMessage		= "";
		    this.message			= "";
		}

		/// <summary>
		/// This hides Form.ShowDialog(IWin32Window) rather than overriding it, so the worker starts
		/// only when the call goes through a DoubleProgress reference.
		/// </summary>
		public DialogResult ShowDialog( IWin32Window owner )
		{
			// The caller's priority is put back once the dialog closes.
			ThreadPriority callerPriority = Thread.CurrentThread.Priority;
			// The calling thread is lowered to the lowest priority for as long as the modal dialog
			// is open.
			Thread.CurrentThread.Priority = ThreadPriority.Lowest;

			// Reading Handle forces the window handle to be created before the worker starts.
			IntPtr handle = base.Handle;

		    this.workerThread = new Thread(new ThreadStart(StartThread));
			// As a background thread, the worker does not keep the process alive after the
			// foreground threads end.
			this.workerThread.IsBackground	= true;
			this.workerThread.Priority		= ThreadPriority.Lowest;
		    this.workerThread.Start();
			this.label_inner.Text = "started";

			// This blocks until the form closes, for example through CloseForm.
			DialogResult result = base.ShowDialog(owner);
			Thread.CurrentThread.Priority = callerPriority;
			return result;
		}

		public void StartThread()
		{
			runMe(this);
		}

		public void SetThreadFunction(RunMe target)
		{
			this.runMe = target;
		}


		/// <summary>
		/// Ressourcen nach Verwendung bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.label_outer = new System.Windows.Forms.Label();
			this.label_inner = new System.Windows.Forms.Label();
			this.progress_outer = new System.Windows.Forms.ProgressBar();
			this.progress_inner = new System.Windows.Forms.ProgressBar();
			this.label_message = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label_outer
			// 
			this.label_outer.Location = new System.Drawing.Point(8, 8);
			this.label_outer.Name = "label_outer";
			this.label_outer.Size = new System.Drawing.Size(432, 16);
			this.label_outer.TabIndex = 0;
			this.label_outer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label_inner
			// 
			this.label_inner.Location = new System.Drawing.Point(8, 64);
			this.label_inner.Name = "label_inner";
			this.label_inner.Size = new System.Drawing.Size(432, 16);
			this.label_inner.TabIndex = 1;
			this.label_inner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// progress_outer
			// 
			this.progress_outer.Location = new System.Drawing.Point(8, 32);
			this.progress_outer.Name = "progress_outer";
			this.progress_outer.Size = new System.Drawing.Size(432, 16);
			this.progress_outer.TabIndex = 2;
			// 
			// progress_inner
			// 
			this.progress_inner.Location = new System.Drawing.Point(8, 88);
			this.progress_inner.Name = "progress_inner";
			this.progress_inner.Size = new System.Drawing.Size(432, 16);
			this.progress_inner.TabIndex = 3;
			// 
			// label_message
			// 
			this.label_message.Location = new System.Drawing.Point(64, 112);
			this.label_message.Name = "label_message";
			this.label_message.Size = new System.Drawing.Size(320, 40);
			this.label_message.TabIndex = 4;
			this.label_message.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DoubleProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 160);
			this.ControlBox = false;
			this.Controls.Add(this.label_message);
			this.Controls.Add(this.progress_inner);
			this.Controls.Add(this.progress_outer);
			this.Controls.Add(this.label_inner);
			this.Controls.Add(this.label_outer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.key_pressed);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DoubleProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Escape sets the flag only after the user confirms, while End sets it at once. Nothing
		/// here clears the flag again.
		/// </summary>
		private void key_pressed(object sender, System.Windows.Forms.KeyEventArgs kdown) 
		{
			if (kdown.KeyCode == Keys.Escape)
			{
				if (MessageBox.Show("Currently generated information may be lost!\nConfirm cancellation?", 
					"Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes )
				{
					breakPressed = true;
				}
			}
			else
			{
				if (kdown.KeyCode == Keys.End)
				{
					breakPressed = true;
				}
			}
		}
	}
}
