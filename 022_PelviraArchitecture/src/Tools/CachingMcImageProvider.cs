/*
 * Hands out common images by key and caches each one through a weak reference. A repeated request
 * reuses the image while anything still holds it. Once the image has been collected, it is fetched
 * again from the image service.
 */
using Pelvira.AplicationServices;
using Pelvira.Wpf.Media;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Pelvira.Architecture.Tools
{
	/// <summary>
	/// Provides an instance of <see cref="ImageSource"/>.
	/// </summary>
	internal class CachingMcImageProvider
	{
		private Dictionary<McContext.Images, WeakReference> _imageMap = new Dictionary<McContext.Images, WeakReference>();

		public ImageSource Provide(McContext.Images imageKey)
		{
			return Provide(imageKey, false);
		}

		public ImageSource Provide(McContext.Images imageKey, bool bDisabledImage)
		{
			ImageSource image = null;
			if (_imageMap.TryGetValue(imageKey, out WeakReference weakRef))
			{
				image = weakRef.Target as ImageSource;
			}

			// A null image here means either a first request or a collected target. A collected
			// entry keeps its WeakReference and is retargeted. A null result from the service is
			// not stored, so the next call asks again.
			if (image == null)
			{
				image = McImageService.GetCommonImage((int)imageKey);
				if (image != null)
				{
					if (weakRef == null)
						_imageMap[imageKey] = new WeakReference(image);
					else
						weakRef.Target = image;
				}
			}

			return image;
		}
	}
}
