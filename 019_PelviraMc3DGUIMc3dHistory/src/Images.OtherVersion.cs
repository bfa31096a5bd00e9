namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
      /// <summary>
      /// Хранилище изображений.
      /// </summary>
      static class Images
    {
      /// <summary>
      /// Признак того, что изображения проинициализированы.
      /// </summary>
      static bool Initialized { get; set; }

      /// <summary>
      /// Библиотека изображений для панели инструментов.
      /// </summary>
      public static ImageLibrary ToolBar { get; private set; }

      /// <summary>
      /// Библиотека изображений для панели инструментов (не активная).
      /// </summary>
      public static ImageLibrary ToolBarGo { get; private set; }

      /// <summary>
      /// Библиотека изображений для объектов в дереве.
      /// </summary>
      public static ImageLibrary TreeItem { get; private set; }

      /// <summary>
      /// Библиотека изображений для объектов в дереве (не активная).
      /// </summary>
      public static ImageLibrary TreeItemGo { get; private set; }

      /// <summary>
      /// Изображения с состояние объектов в дереве.
      /// </summary>
      public static ImageLibrary TreeItemStatus { get; private set; }

      /// <summary>
      /// Инициализация.
      /// </summary>
      public static void Initialize()
      {
        // Repeated calls keep the existing libraries and their caches instead of replacing them.
        if (!Initialized)
        {
          // All five sheets use 16x16 icons; their file names are resolved under
          // ResourceFolderPath. Constructing a library does not load the image, so failures
          // surface only on first index access.
          ToolBar = new ImageLibrary("ToolBarImages16.png", 16, 16);
          ToolBarGo = new ImageLibrary("ToolBarGrayedOutImages16.png", 16, 16);
          TreeItem = new ImageLibrary("TreeItemImages16.png", 16, 16);
          TreeItemGo = new ImageLibrary("TreeItemGrayedOutImages16.png", 16, 16);
          TreeItemStatus = new ImageLibrary("TreeItemStateImages16.png", 16, 16);
          Initialized = true;
        }
      }
      
      /// <summary>
      /// Очищение кэшированных данных.
      /// </summary>
      public static void Uninitialize()
      {
        if (Initialized)
        {
          // Dropping the libraries releases their sheets and cached crops once nothing else
          // references the returned images; a later Initialize creates fresh libraries. Until then
          // these properties are null.
          ToolBar = null;
          ToolBarGo = null;
          TreeItem = null;
          TreeItemGo = null;
          TreeItemStatus = null;
          Initialized = false;
        }
      }
    }
}
