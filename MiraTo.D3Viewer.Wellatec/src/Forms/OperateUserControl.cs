using System;
using System.Windows.Forms;

namespace MiraTo.D3Viewer.Wellatec.Forms {
	/// <summary>
	/// コントロールバー: コピー、表示方法、Z軸倍率、スケール、リセットの操作を左から並べます。
	/// </summary>
	public class OperateUserControl : System.Windows.Forms.UserControl {
		private Button btnCopy = new Button();
		private RadioButton rbNormal = new RadioButton();
		private RadioButton rbPseudoColor = new RadioButton();
		private RadioButton rbWireframe = new RadioButton();
		private TrackBar tbZAxisMag = new TrackBar();
		private CheckBox cbxZAxisMagAny = new CheckBox();
		private TextBox txtZAxisMag = new TextBox();
		private Button btnZAxis1x = new Button();
		private CheckBox cbxScale = new CheckBox();
		private Button btnReset = new Button();

		/// <summary>
		/// 入力したZ軸倍率が変わったときに発生します。
		/// </summary>
		public event EventHandler OnChangedZAxisMag;

		public OperateUserControl() {
			// The three radio buttons share this one panel, so they form one group.
			FlowLayoutPanel pnl = new FlowLayoutPanel();
			pnl.Dock = DockStyle.Fill;
			pnl.WrapContents = false;
			AddControl(pnl, btnCopy, "コピー");
			AddControl(pnl, rbNormal, "陰影");
			AddControl(pnl, rbPseudoColor, "擬似カラー");
			AddControl(pnl, rbWireframe, "ワイヤフレーム");
			AddControl(pnl, new Label(), "Z軸倍率");
			AddControl(pnl, tbZAxisMag, "");
			AddControl(pnl, cbxZAxisMagAny, "任意");
			AddControl(pnl, txtZAxisMag, "");
			AddControl(pnl, btnZAxis1x, "1倍");
			AddControl(pnl, cbxScale, "スケール");
			AddControl(pnl, btnReset, "リセット");
			tbZAxisMag.Minimum = D3ViewerApp.MinZAxis;
			tbZAxisMag.Maximum = D3ViewerApp.MaxZAxis;
			btnCopy.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			btnZAxis1x.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			btnReset.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			txtZAxisMag.Width = 50;
			txtZAxisMag.Enabled = false;
			txtZAxisMag.TextChanged += new EventHandler(txtZAxisMag_TextChanged);
			this.Controls.Add(pnl);
		}

		public Button CopyButton { get { return btnCopy; } }
		public RadioButton NormalRadioButton { get { return rbNormal; } }
		public RadioButton PseudoColorRadioButton { get { return rbPseudoColor; } }
		public RadioButton WireframeRadioButton { get { return rbWireframe; } }
		public TrackBar ZAxisMagTrackBar { get { return tbZAxisMag; } }
		public CheckBox ZAxisMagAnyCheckBox { get { return cbxZAxisMagAny; } }
		public Button ZAxis1xButton { get { return btnZAxis1x; } }
		public CheckBox ScaleCheckBox { get { return cbxScale; } }
		public Button ResetButton { get { return btnReset; } }

		/// <summary>
		/// Z軸倍率を入力できるかどうか
		/// </summary>
		public bool CanInputZAxisMag {
			get { return txtZAxisMag.Enabled; }
			set { txtZAxisMag.Enabled = value; }
		}

		/// <summary>
		/// Shows the value in the text box and raises OnChangedZAxisMag, even when the text is
		/// already the same.
		/// </summary>
		public int ZAxisMag {
			set {
				if (txtZAxisMag.Text != value.ToString()) {
					txtZAxisMag.Text = value.ToString();
				} else {
					txtZAxisMag_TextChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 入力したZ軸倍率: throws when the text is not a number or lies outside
		/// D3ViewerApp.MinZAxisAny..MaxZAxisAny.
		/// </summary>
		public double ZAxixAnyMag {
			get {
				double mag = double.Parse(txtZAxisMag.Text);
				// Written so that NaN fails as well.
				if (!(mag >= D3ViewerApp.MinZAxisAny && mag <= D3ViewerApp.MaxZAxisAny)) {
					throw new ArgumentOutOfRangeException("ZAxixAnyMag", mag, null);
				}
				return mag;
			}
		}

		private static void AddControl(Control parent, Control c, string text) {
			c.Text = text;
			c.AutoSize = true;
			// Anchored left only, each control is centred vertically in the row.
			c.Anchor = AnchorStyles.Left;
			parent.Controls.Add(c);
		}

		private void txtZAxisMag_TextChanged(object sender, EventArgs e) {
			if (OnChangedZAxisMag != null) {
				OnChangedZAxisMag(this, EventArgs.Empty);
			}
		}
	}
}
