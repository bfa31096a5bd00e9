/*
 * Wraps a named snapshot (a name and its image bytes) for display: the constructor keeps the pair,
 * takes the name from its key and decodes the bytes once into a WPF BitmapImage held in Image.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace BcfWpf
{
	public class SnapshotView
	{
		private KeyValuePair<string, byte[]> m_snapshot;
		private string m_name;
		private BitmapImage m_image;

		public SnapshotView(KeyValuePair<string, byte[]> snapshot)
		{
			Snapshot = snapshot;
			Name = snapshot.Key;
			Image = ByteArrayToBitmapImage(snapshot.Value);
		}

		public KeyValuePair<string, byte[]> Snapshot
		{
			get
			{
				return m_snapshot;
			}
			set
			{
				// A default pair has null key and value, so the first assignment is always stored.
				if ((m_snapshot.Key == null && m_snapshot.Value == null) || !m_snapshot.Equals(value))
				{
					m_snapshot = value;
				}
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				if (m_name == null || m_name != value)
				{
					m_name = value;
				}
			}
		}

		public BitmapImage Image
		{
			get { return m_image; }
			set
			{
				if (m_image == null || m_image != value)
				{
					m_image = value;
				}
			}
		}

		private BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
		{
			Bitmap bitmap;
			using (var stream = new MemoryStream(byteArray))
			using (var source = new Bitmap(stream))
			{
				// Copying into a new Bitmap detaches it from the source stream, which GDI+ needs
				// open for the life of a Bitmap built from it, so both usings can close.
				bitmap = new Bitmap(source);
			}

			using (var memory = new MemoryStream())
			{
				bitmap.Save(memory, ImageFormat.Bmp);
				// Rewinds after the BMP save so the WPF decoder reads from the start; OnLoad below
				// lets decoding finish before the stream is disposed.
				memory.Position = 0;

				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = memory;
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.EndInit();

				return bitmapImage;
			}
		}
	}
}
