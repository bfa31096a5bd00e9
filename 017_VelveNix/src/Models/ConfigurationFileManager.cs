using System;
using System.Collections.Generic;
using System.Linq;

using VelveNix.ViewModels;
using VelveNix.Views;

namespace VelveNix.Models;

/// <summary>
/// Files holds the main file first, then its includes in breadth-first order; UnloadPartialFile and
/// MakeSlice index into this list.
/// </summary>
internal class ConfigurationFileManager
{
	private List<ConfigurationFile> _files; // Список подключенных файлов конфигурации. Первый элемент списка - корневой в который подключены все остальные файлы
	private readonly Ribbon.RibbonConfiguration _ribbonConfiguration;
	private readonly Aliases.AliasFile _aliasFile;

	/// <summary>
	/// Конструктор класса, пустой список файлов конфигурации
	/// </summary>
	public ConfigurationFileManager()
	{
		this._files = new List<ConfigurationFile>();
		this._ribbonConfiguration = new Ribbon.RibbonConfiguration();
		this._aliasFile = new Aliases.AliasFile(HostMgd.Native.Utils.UserPgpName);

		// Both handlers add to the main file, so messages sent before a file is opened throw from
		// First().
		GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Cfg.CfgSection>(this, "AddMenuSectionToMainFile", this.AddMenuSectionToMainFile);
		GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<Tuple<Cfg.CfgSection, int>>(this, "InsertMenuSectionToMainFile", this.InsertMenuSectionToMainFile);
	}

	/// <summary>
	/// Список файлов конфигурации
	/// </summary>
	public List<ConfigurationFile> Files => this._files;

	/// <summary>
	/// Конфигурация ленты - workspace и dockribbon
	/// </summary>
	public Ribbon.RibbonConfiguration RibbonConfiguration => this._ribbonConfiguration;

	/// <summary>
	/// Файл алиасов
	/// </summary>
	public Aliases.AliasFile AliasFile => this._aliasFile;

	/// <summary>
	/// Были ли граничные файлы изменены
	/// </summary>
	public bool WasChanged
	{
		get
		{
			// With no files loaded this is false, whatever the ribbon or alias state.
			return this.Files.Count > 0 && (this.Files.Any(x => x.WasChanged) || this.RibbonConfiguration.WorkspaceFile.IsDirty || (this.RibbonConfiguration.ContentFile != null && this.RibbonConfiguration.ContentFile.IsDirty) || this.AliasFile.WasChanged);
		}
	}

	/// <summary>
	/// Открывает файл конфигурации
	/// </summary>
	/// <param name="fileName"></param>
	public void OpenFile(string fileName)
	{
		// открывается файл
		var cfgFile = ConfigurationFile.Load(fileName);
		// все файлы из открытого файла загружаются в контейнер
		Bfs(ref this._files, cfgFile);

		// Only top-level "ribbon" sections count, and in Files order the main file wins over its
		// includes for each key.
		var listOfRibbons = this._files.SelectMany(x => x.Root.Children).Where(x => x.Name.Equals("ribbon", StringComparison.OrdinalIgnoreCase)).ToList();

		// В конфигурации найдены файлы ленты - производится их загрузка в конфигурацию
		HostMgd.Native.Utils.StdDirs_GetValue("AppDataDir", out var appdata);
		var workspaceSection = listOfRibbons.FirstOrDefault(x => x.Properties.ContainsKey("ws"));
		if (workspaceSection != null)
		{
			// The value is a name under AppDataDir\Config; a rooted value replaces that folder, as
			// Path.Combine does. A missing key keeps whatever was loaded before.
			var workspaceFileName = System.IO.Path.Combine(appdata, "Config", workspaceSection.Properties["ws"]);
			this.RibbonConfiguration.WorkspaceFile = Ribbon.RibbonWorkspaceFile.Load(workspaceFileName);
		}

		var contentSection = listOfRibbons.FirstOrDefault(x => x.Properties.ContainsKey("ribbon"));
		if (contentSection != null)
		{
			var contentFileName = System.IO.Path.Combine(appdata, "Config", contentSection.Properties["ribbon"]);
			this.RibbonConfiguration.ContentFile = Ribbon.RibbonContentFile.Load(contentFileName);
		}

		var commandsSection = listOfRibbons.FirstOrDefault(x => x.Properties.ContainsKey("cmds"));
		if (commandsSection != null)
		{
			var commandsFileName = System.IO.Path.Combine(appdata, "Config", commandsSection.Properties["cmds"]);
			this.RibbonConfiguration.CommandsFile = Ribbon.RibbonCommandsFile.Load(commandsFileName);
		}
	}

	/// <summary>
	/// Добавляет в основном файл включаемый конфигурационный файл
	/// </summary>
	/// <param name="file">Файл который будет включен в основной файл</param>
	private void AddInclude(ConfigurationFile file)
	{
		// The new file is appended, not placed by Bfs, so it sits last until Files is next
		// rebuilt; its #include line carries no condition.
		var cfgFile = this.Files.First();

		cfgFile.Includes.Add(file);
		cfgFile.AddInclude(file.FileName);

		this.Files.Add(file);
	}

	/// <summary>
	/// Создает новый конфигурационный файл и вносит его в главный файл
	/// </summary>
	public void AddNewPartialFile()
	{
		var vm = new SelectFileNameViewModel();
		var dlgSelectFileName = new SelectFileNameDialog { DataContext = vm };
		if (dlgSelectFileName.ShowDialog() == true)
		{
			var fileName = vm.FullPath;
			this.AddInclude(ConfigurationFile.Create(fileName));
		}
	}

	/// <summary>
	/// Добавляет в основной файл включаемый конфигурационный файл
	/// </summary>
	/// <param name="fileName">Имя включаемого файла изменения конфигурации</param>
	public void OpenPartialFile(string fileName)
	{
		this.AddInclude(ConfigurationFile.Load(fileName));
	}

	/// <summary>
	/// Удаляет из списка включенный файл
	/// </summary>
	/// <param name="index">Индекс файла, который нужно удалить</param>
	public void UnloadPartialFile(int index)
	{
		var firstFile = this.Files.First();

		var includeFileToRemove = this.Files[index];
		var fileName = includeFileToRemove.FileName;

		// Files is rebuilt from the main file after removal, so later indexes shift.
		firstFile.RemoveInclude(fileName);
		Bfs(ref this._files, firstFile);
	}

	/// <summary>
	/// Сохраняет граничные файлы в формы из которых они были считаны
	/// </summary>
	public void Save()
	{
		this._files[0].Save(null, false);
		this._aliasFile.Save(null, false);
		this.RibbonConfiguration.WorkspaceFile.Save();
		if (this.RibbonConfiguration.ContentFile != null)
		{
			this.RibbonConfiguration.ContentFile.Save();
		}
	}

	/// <summary>
	/// Записывает граничные файлы в указанный набор файлов
	/// </summary>
	/// <param name="fileName">Имя нового набора файлов</param>
	public void SaveAs(string fileName)
	{
		// The main file's FileName is not changed, so a later Save writes to the old path again.
		this._files[0].Save(fileName, true);
		this._aliasFile.Save(null, false);
		this.RibbonConfiguration.WorkspaceFile.Save();
		if (this.RibbonConfiguration.ContentFile != null)
		{
			this.RibbonConfiguration.ContentFile.Save();
		}
	}

	/// <summary>
	/// Обработчик графа состояний. Самая простая реализация - сделана через очередь
	/// </summary>
	/// <param name="result">Переменная возвращающая результат</param>
	/// <param name="file">Корневой элемент файлов конфигурации, для которых нужно построить конфигурационную информацию</param>
	private static void Bfs(ref List<ConfigurationFile> result, ConfigurationFile file)
	{
		var q = new Queue<ConfigurationFile>();
		q.Enqueue(file);
		// The result is cleared first. If main includes A and B, and A includes C, the result is
		// main, A, B, C.
		result.Clear();
		while (q.Count > 0)
		{
			var cf = q.Dequeue();
			result.Add(cf);
			foreach (var item in cf.Includes)
			{
				q.Enqueue(item);
			}
		}
	}

	/// <summary>
	/// По указанному набору файлов формирует структуру файлов подключения и сохраняет ее же, более компактный файл
	/// </summary>
	/// <param name="fileName">Имя куда нужно сохранять структуру</param>
	/// <returns>Созданный набор файлов</returns>
	public CustomizationFile MakeSlice(string fileName)
	{
		return new CustomizationFile(this._files);
	}

	public CustomizationFile MakeSlice(int index)
	{
		// The slice is the include tree under this file, in the same breadth-first order.
		var ff = this._files[index];
		var result = new List<ConfigurationFile>();
		Bfs(ref result, ff);

		return new CustomizationFile(result);
	}

	/// <summary>
	/// Закидывает в первый файл раздел с меню
	/// </summary>
	/// <param name="section">Ссылка на объект для внесения в первый файл конфигурации</param>
	private void AddMenuSectionToMainFile(Cfg.CfgSection section)
	{
		var ff = this._files.First();
		// Without a top-level "menu" section in the main file, the section is dropped with no
		// message.
		var menuFound = ff.Root.Children.FirstOrDefault(x => string.Equals(x.Name, "menu", StringComparison.OrdinalIgnoreCase));
		if (menuFound != null)
		{
			menuFound.Children.Add(section);
			section.Parent = menuFound;
		}
	}

	/// <summary>
	/// Закидывает в первый файл раздел с меню на указанное место
	/// </summary>
	/// <param name="message">Ссылка на объект для внесения в первый файл конфигурации с позицией вставки в дереве</param>
	private void InsertMenuSectionToMainFile(Tuple<Cfg.CfgSection, int> message)
	{
		var ff = this._files.First();
		var menuFound = ff.Root.Children.FirstOrDefault(x => string.Equals(x.Name, "menu", StringComparison.OrdinalIgnoreCase));
		if (menuFound != null)
		{
			// The index must be from 0 to the child count, or Insert throws.
			menuFound.Children.Insert(message.Item2, message.Item1);
			message.Item1.Parent = menuFound;
		}
	}
}
