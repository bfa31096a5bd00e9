using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
      /// <summary>
      /// Библиотека изображений.
      /// </summary>
      partial class ImageLibrary
    {
      /// <summary>
      /// Коллекция кэша изображений.
      /// </summary>
      ResourceDictionary _imagesCache;
      
      /// <summary>
      /// Полное изображение.
      /// </summary>
      BitmapImage _sourceImage;

      /// <summary>
      /// Путь до ресурсов с изображениями.
      /// </summary>

      /// <summary>
      /// Конструктор.
      /// </summary>
      /// <param name="uriSource">Путь до файла изображения.</param>
      /// <param name="imageWidth">Ширина одного изображения.</param>
      /// <param name="imageHeight">Высота одного изображения.</param>
      public ImageLibrary(Uri uriSource, int imageWidth, int imageHeight)
      {
        UriSource = uriSource;
        ImageHeight = imageHeight;
        ImageWidth = imageWidth;
      }
      
      /// <summary>
      /// Конструктор.
      /// </summary>
      /// <param name="fileName">Путь до файла изображения.</param>
      /// <param name="imageWidth">Ширина одного изображения.</param>
      /// <param name="imageHeight">Высота одного изображения.</param>
      public ImageLibrary(string fileName, int imageWidth, int imageHeight) :
        this(new Uri(ResourceFolderPath + fileName), imageWidth, imageHeight)
      {
      }

      /// <summary>
      /// Высота одного изображения.
      /// </summary>
      int ImageHeight { get; set; }

      /// <summary>
      /// Ширина одного изображения.
      /// </summary>
      int ImageWidth { get; set; }

      /// <summary>
      /// Путь до файла.
      /// </summary>
      Uri UriSource { get; set; }

      /// <summary>
      /// Коллекция с кэшем.
      /// </summary>
      ResourceDictionary ImagesCache
      {
        get
        {
          if (_imagesCache == null)
          {
            // The cache is created lazily on first lookup and never cleared while the library
            // lives.
            _imagesCache = new ResourceDictionary();
          }

          return _imagesCache;
        }
      }

      /// <summary>
      /// Сформировать изображение.
      /// </summary>
      BitmapImage SourceImage
      {
        get
        {
          try
          {
            if (_sourceImage == null)
            {
              // The sheet is created once and reused for every crop; if creating it throws, null
              // is returned and the next access tries again because the field stays null.
              _sourceImage = new BitmapImage(UriSource);

              // Заморозим значения
              if (_sourceImage.CanFreeze)
                _sourceImage.Freeze();
            }

            return _sourceImage;
          }
          catch
          {
            return null;
          }
        }
      }

      /// <summary>
      /// Получить изображение.
      /// </summary>
      /// <param name="index">Порядковый номер изображения.</param>
      public ImageSource this[int index]
      {
        get
        {
          // Negative indices would produce a negative crop origin, so they return null without
          // touching the sheet or the cache.
          if (index < 0)
          {
            return null;
          }

          // Проверим наличие изображения в кэше
          if (ImagesCache.Contains(index))
          {
            // Cached entries are keyed by the boxed int index, so the same index always returns
            // the same frozen bitmap instance.
            return ImagesCache[index] as ImageSource;
          }

          // Сформируем изображение из полного изображения
          try
          {
            // Icons sit side by side in one row, so index N starts at N * ImageWidth; with
            // 16-pixel icons, index 3 covers x 48..63. An index past the sheet's width makes the
            // crop throw, and the catch below turns that into null.
            var rect = new Int32Rect(index * ImageWidth, 0, ImageWidth, ImageHeight);
            var croppedBitmap = new CroppedBitmap(SourceImage, rect);

            // Заморозим значения
            if (croppedBitmap.CanFreeze)
              croppedBitmap.Freeze();

            // Запомним в кэше
            ImagesCache.Add(index, croppedBitmap);

            return croppedBitmap;
          }
          catch
          {
            // Failed crops are not cached, so a bad index is retried (and fails again) on each
            // access.
            return null;
          }
        }
      }
    }
}
