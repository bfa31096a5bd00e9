/*
 * Holds one BCF viewpoint: its snapshot image as raw bytes, an orthogonal or perspective camera,
 * view setup flags and three component lists, plus names, index, sheet and version strings. Every
 * setter stores the value only when it differs from the current one. Byte arrays and component
 * lists are compared element by element, and other reference types by identity. The image lives
 * only as bytes: Image decodes a fresh BitmapImage from them on each read, and the Set methods
 * replace the bytes directly. Equality and hashing rest on ID alone.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using LorraLix;

namespace BcfElementClasses
{
	[Serializable]
	public class CustomViewpoint
	{
		private Guid m_id;
		private string m_snapshotName;
		private string m_viewpointName;
		/// <summary>
		/// The single store for the snapshot; ImageByteArray, GetImageByteArray, the Set methods
		/// and the Image getter all read or write this field.
		/// </summary>
		private byte[] m_imageByteArray;
		private int? m_index;
		private CustomOrthogonalCamera m_orthogonalCamera;
		private CustomPerspectiveCamera m_perspectiveCamera;
		private ViewSetupHints m_viewSetupHints = new ViewSetupHints();
		private ObservableCollection<CustomComponent> m_components = new ObservableCollection<CustomComponent>();
		private ObservableCollection<CustomComponent> m_notVisibleComponents = new ObservableCollection<CustomComponent>();
		private bool? m_defaultVisibility;
		private ObservableCollection<CustomComponent> m_selectedComponents = new ObservableCollection<CustomComponent>();
		private string m_bcfVersion;
		private string m_sheetName;

		public Guid ID
		{
			get => m_id;
			set
			{
				if (!m_id.Equals(value))
				{
					m_id = value;
				}
			}
		}
		public string SnapshotName
		{
			get => m_snapshotName;
			set
			{
				if (m_snapshotName != value)
				{
					m_snapshotName = value;
				}
			}
		}
		public string ViewpointName
		{
			get => m_viewpointName;
			set
			{
				if (m_viewpointName != value)
				{
					m_viewpointName = value;
				}
			}
		}
		public byte[] ImageByteArray
		{
			get => m_imageByteArray;
			set
			{
				if (m_imageByteArray == null || !m_imageByteArray.SequenceEqual(value))
				{
					m_imageByteArray = value;
				}
			}
		}
		/// <summary>
		/// Kept out of JSON output, so the picture is serialized only through ImageByteArray; each
		/// get decodes the bytes again and returns a new object.
		/// </summary>
		[JsonIgnore]
		public BitmapImage Image
		{
			get
			{
				BitmapImage bitmapImage;
				if (m_imageByteArray != null)
				{
					using (var stream = new MemoryStream(this.m_imageByteArray))
					{
						bitmapImage = new BitmapImage();
						bitmapImage.BeginInit();
						// OnLoad makes EndInit read the whole stream, so the image stays usable
						// after the using block disposes the MemoryStream.
						bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
						bitmapImage.StreamSource = stream;
						bitmapImage.EndInit();
					}
				}
				else
				{
					// With no bytes the caller gets an empty BitmapImage rather than null.
					return new BitmapImage();
				}
				return bitmapImage;
			}
		}
		public int? Index
		{
			get => m_index;
			set
			{
				if (m_index != value)
				{
					m_index = value;
				}
			}
		}
		public CustomOrthogonalCamera OrthogonalCamera
		{
			get => m_orthogonalCamera;
			set
			{
				if (m_orthogonalCamera == null || m_orthogonalCamera != value)
				{
					m_orthogonalCamera = value;
				}
			}
		}
		public CustomPerspectiveCamera PerspectiveCamera
		{
			get => m_perspectiveCamera;
			set
			{
				if (m_perspectiveCamera == null || m_perspectiveCamera != value)
				{
					m_perspectiveCamera = value;
				}
			}
		}
		public ViewSetupHints ViewSetupHints
		{
			get => m_viewSetupHints;
			set
			{
				if (m_viewSetupHints == null || m_viewSetupHints != value)
				{
					m_viewSetupHints = value;
				}
			}
		}
		public ObservableCollection<CustomComponent> Components
		{
			get => m_components;
			set
			{
				// SequenceEqual compares item by item with CustomComponent equality, so a new
				// collection holding the same items in the same order does not replace the current
				// instance.
				if (!m_components.SequenceEqual(value))
				{
					m_components = value;
				}
			}
		}
		public ObservableCollection<CustomComponent> NotVisibleComponents
		{
			get => m_notVisibleComponents;
			set
			{
				if (!m_notVisibleComponents.SequenceEqual(value))
				{
					m_notVisibleComponents = value;
				}
			}
		}
		public bool? DefaultVisibility
		{
			get => m_defaultVisibility;
			set
			{
				if (m_defaultVisibility != value)
				{
					m_defaultVisibility = value;
				}
			}
		}
		public ObservableCollection<CustomComponent> SelectedComponents
		{
			get => m_selectedComponents;
			set
			{
				if (!m_selectedComponents.SequenceEqual(value))
				{
					m_selectedComponents = value;
				}
			}
		}
		public string BcfVerison
		{
			get => m_bcfVersion;
			set
			{
				if (m_bcfVersion != value)
				{
					m_bcfVersion = value;
				}
			}
		}
		public string SheetName
		{
			get => m_sheetName;
			set
			{
				if (m_sheetName != value)
				{
					m_sheetName = value;
				}
			}
		}

		public byte[] GetImageByteArray()
		{
			return m_imageByteArray;
		}
		public void SetImageFromByteArray(byte[] byteArray)
		{
			m_imageByteArray = byteArray;
		}
		/// <summary>
		/// Utils does the conversion of the bitmap to bytes; the result overwrites any previous
		/// snapshot bytes without comparison.
		/// </summary>
		public void SetImageFromBitmap(Bitmap bitmap)
		{
			m_imageByteArray = Utils.ConvertBitmapToByteArray(bitmap);
		}

		/// <summary>
		/// Two viewpoints are equal when their IDs match, whatever their cameras, components or
		/// image; any other type, or null, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			var viewPoint = obj as CustomViewpoint;
			if (viewPoint != null)
			{
				return ID.Equals(viewPoint.ID);
			}

			return false;
		}
		/// <summary>
		/// Hashes only ID, matching Equals, so viewpoints with equal IDs get equal hashes; the
		/// added constant does not change which objects collide.
		/// </summary>
		public override int GetHashCode()
		{
			return 1213502048 + ID.GetHashCode();
		}
	}

	/// <summary>
	/// Three visibility flags carried with a viewpoint, each false until set.
	/// </summary>
	[Serializable]
	public class ViewSetupHints
	{
		private bool m_spacesVisible = false;
		private bool m_spaceBoundariesVisible = false;
		private bool m_openingsVisible = false;

		public bool SpacesVisible
		{
			get => m_spacesVisible;
			set
			{
				if (m_spacesVisible != value)
				{
					m_spacesVisible = value;
				}
			}
		}
		public bool SpaceBoundariesVisible
		{
			get => m_spaceBoundariesVisible;
			set
			{
				if (m_spaceBoundariesVisible != value)
				{
					m_spaceBoundariesVisible = value;
				}
			}
		}
		public bool OpeningsVisible
		{
			get => m_openingsVisible;
			set
			{
				if (m_openingsVisible != value)
				{
					m_openingsVisible = value;
				}
			}
		}
	}
}
