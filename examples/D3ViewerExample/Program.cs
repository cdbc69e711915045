using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MiraTo.D2Model.Drawing;
using MiraTo.D2Model.Roi;
using MiraTo.D3Viewer.Core;
using MiraTo.D3Viewer.Core.D3Model;

namespace D3ViewerExample
{
	/// <summary>
	/// The core library used by another program: opens the file named on the command line in a
	/// D3ViewerControl, adds a text, a line and a comment model and a 2D text overlay, sets a
	/// mouse operation, colours the surface with a LUT palette, and after three seconds feeds a
	/// new height map from a worker thread through D3ViewerThreadsafeFacade. A D2ViewerControl
	/// beside it shows the file's 2D image with a 002 line over it.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			D3ViewerData data = FilePersisterFactory.GetInstance(args[0]).Load(args[0]);
			Form form = new Form();
			form.Text = "D3ViewerExample - " + Path.GetFileName(args[0]);
			form.ClientSize = new Size(640, 480);
			D3ViewerControl control = new D3ViewerControl();
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);

			// the 2D view of the same data: its 2D image with a 002 line over it, in image coordinates
			D2ViewerControl d2View = new D2ViewerControl();
			d2View.Dock = DockStyle.Right;
			d2View.Width = 240;
			d2View.SetData(data);
			D2Line d2Line = new D2Line();
			d2Line.Roi = new LineRoi(0, data.ModelData.ImageHeight / 4, data.ModelData.ImageWidth - 1, data.ModelData.ImageHeight / 4);
			d2Line.Color = Color.Magenta;
			d2Line.Width = 2;
			d2View.D2ModelManager.Add(d2Line);
			form.Controls.Add(d2View);
			form.Shown += delegate { Show(control, data); };
			Application.Run(form);
		}

		static void Show(D3ViewerControl control, D3ViewerData data)
		{
			control.SetData(data);
			// rotate with the left button, pan with the right, zoom with the wheel
			control.SetOperation(new V2D3ViewerControlOperation(control));

			// A LUT file holds 256 reds, then 256 greens, then 256 blues: here blue to red.
			string lutFile = Path.Combine(Path.GetTempPath(), "D3ViewerExample.lut");
			byte[] lut = new byte[768];
			for (int i = 0; i < 256; i++)
			{
				lut[i] = (byte)i;
				lut[512 + i] = (byte)(255 - i);
			}
			File.WriteAllBytes(lutFile, lut);
			data.ApplicationData.PseudoPalette = new LutFilePersister().Load(lutFile);
			data.ApplicationData.PseudoColor = PseudoColors.User;
			data.ApplicationData.D3DispMode = DisplayMethods.Surface;

			int width = data.ModelData.ImageWidth;
			int height = data.ModelData.ImageHeight;
			D3Line line = new D3Line(control.Renderer, data);
			line.Roi = new LineRoi(0, height / 2, width - 1, height / 2);
			line.Color = Color.Yellow;
			line.Width = 3;
			control.Renderer.FrontModels.Add(line);

			D3Text text = new D3Text(data, control.Renderer);
			text.Text = "D3Text: " + width + " x " + height + " pixels";
			text.Location = new Point(10, 10);
			control.Renderer.FrontModels.Add(text);

			if (string.IsNullOrEmpty(data.ModelData.Comment))
			{
				data.ModelData.Comment = "D3Comment: this file has no comment";
			}
			D3Comment comment = new D3Comment(data, control.Renderer);
			comment.Location = new Point(10, 30);
			comment.Color = Color.Black;
			comment.BackColor = Color.LightYellow;
			control.Renderer.FrontModels.Add(comment);

			D2Text overlay = new D2Text();
			overlay.Text = "D2Text over the 3D view (002)";
			overlay.Color = Color.Cyan;
			overlay.Location = new Point(10, control.Height - 25);
			control.D2ModelManager.Add(overlay);
			control.Render();

			D3ViewerThreadsafeFacade facade = new D3ViewerThreadsafeFacade(control);
			Thread feeder = new Thread(delegate()
			{
				Thread.Sleep(3000);
				ushort[] heights = new ushort[width * height];
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						heights[y * width + x] = (ushort)(32767 * (1 + Math.Sin(x * 4 * Math.PI / width) * Math.Cos(y * 2 * Math.PI / height)));
					}
				}
				GCHandle pinned = GCHandle.Alloc(heights, GCHandleType.Pinned);
				facade.Set(IntPtr.Zero, IntPtr.Zero, pinned.AddrOfPinnedObject());
				pinned.Free();
			});
			feeder.IsBackground = true;
			feeder.Start();
		}
	}
}
