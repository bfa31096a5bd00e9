using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

using VelveNix.Cfg;
using VelveNix.Extensions;

namespace VelveNix.Models
{
	/// <summary>
	/// Класс описывает файл конфигурации приложения.
	/// Файл состоит из множества разделов (CfgSection), в которых прописаны свойства (CfgProperty).
	/// Корневой раздел файла никак не прописан в самом файле. В программе добавляется искусственно фиктивный раздел "\"
	/// В данном классе сделаны методы для чтения файла конфигурации и сохранения их в виде объекта структуры, а так же для сохранения объекта в файл конфигурации
	/// </summary>
	[DataContract]
	public class ConfigurationFile
	{
		/// <summary>
		/// Anchored to the whole line, so "[\Menu\File]" yields path "\Menu\File" and any text
		/// after the closing bracket makes the line fail.
		/// </summary>
		private static readonly Regex SectionRegex = new (@"^\[(?<path>.+?)\]$", RegexOptions.IgnoreCase);
		/// <summary>
		/// The key is matched lazily, so it ends at the first "=" followed by a type letter; for
		/// "a=b=sX" the key is "a=b", type "=s", value "X".
		/// </summary>
		private static readonly Regex PropertyRegex = new (@"^(?<key>[^\[\]]+?)(?<type>\s*={1}\s*[sizfw]{1}?)(?<value>.*?)$", RegexOptions.IgnoreCase);
		private static readonly Regex IncludeRegex = new (@"^#include(\s+condition=""(?<condition>.*)""){0,1}\s+""(?<include>.*)""$", RegexOptions.IgnoreCase);

		[DataMember] private readonly CfgSection _root; // раздел с именем "\"
		[IgnoreDataMember] private readonly List<ConfigurationFile> _includes; // файлы с тегом #include
		[IgnoreDataMember] private string _fileName; // имя файла
		[IgnoreDataMember] private string _hash; // контрольная сумма для понимания изменения файла
		/// <summary>
		/// Raw #include lines are kept even when the condition failed or the file was not found, so
		/// Save writes them back unchanged.
		/// </summary>
		[IgnoreDataMember] private readonly List<string> _allIncludes; // все include для формирования итогового файла, включая прочтение those files which failled to load

		/// <summary>
		/// Конструктор для объекта. Имя файла - пустое, свойство WasChanges - false
		/// </summary>
		public ConfigurationFile() : this(string.Empty)
		{
			this._hash = this.GetMD5Hash();
		}

		/// <summary>
		/// Конструктор нового файла.
		/// В нем присутствует только раздел "\"
		/// </summary>
		/// <param name="fileName">имя файла</param>
		private ConfigurationFile(string fileName)
		{
			this._root = new CfgSection("\\", this) { Parent = null };

			this._includes = new List<ConfigurationFile>();

			this._fileName = fileName;
			this._allIncludes = new List<string>();
		}

		/// <summary>
		/// Корневой элемент, прописываемый в файле автоматически
		/// </summary>
		public CfgSection Root => this._root;

		[DataMember]
		public List<string> IncludeNames
		{
			get => this.Includes.Select(x => x.FileName).ToList();
			private set { }
		}

		/// <summary>
		/// Список файлов, подключенных через #include
		/// </summary>
		[IgnoreDataMember]
		public List<ConfigurationFile> Includes => this._includes;

		/// <summary>
		/// Имя файла
		/// </summary>
		[IgnoreDataMember]
		public string FileName
		{
			get => this._fileName;
			set => this._fileName = value;
		}

		/// <summary>
		/// Условие подключения файла
		/// </summary>
		[IgnoreDataMember]
		public string Condition { get; set; }

		/// <summary>
		/// Свойство указывающее, изменялся ли файл с последнего сохранения
		/// </summary>
		[IgnoreDataMember]
		public bool WasChanged => this.GetMD5Hash() != this._hash;

		/// <summary>
		/// Статический метод создающий конфигурационный файл
		/// </summary>
		/// <param name="fileName">Имя создаваемого файла</param>
		/// <returns>Новый ConfigurationFile</returns>
		public static ConfigurationFile Create(string fileName) => new (fileName);

		/// <summary>
		/// Статический метод читающий конфигурационный файл
		/// </summary>
		/// <param name="fileName">Имя читаемого файла</param>
		/// <returns>Новый ConfigurationFile, заполненный настройками из файла</returns>
		public static ConfigurationFile Load(string fileName)
		{
			var data = File.ReadAllBytes(fileName);
			var isUTF8 = data.Length > 2 && data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf;

			HostMgd.Native.Utils.StdDirs_GetValue("AppDataDir", out var appdataDir);

			// Lines starting with ";" or "@" are dropped before splitting, and blank lines vanish
			// in the split. A "|" anywhere, even inside a value, splits the line, so "a=s1|b=s2"
			// gives two properties.
			var lines = File.ReadAllLines(fileName, isUTF8 ? Encoding.UTF8 : Encoding.Default)
				.Select(x => x.Trim())
				.Where(x => !x.StartsWith(";") && !x.StartsWith("@"))
				.SelectMany(x => x.Split(new [] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				.Select(x => x.Trim());

			var result = new ConfigurationFile(fileName);
			var section = result.Root;
			var skipSection = false;
			foreach (var line in lines)
			{
				// является ли строка началом раздела
				var match = SectionRegex.Match(line);
				if (match.Success && match.Length == line.Length)
				{
					try
					{
						// создается структура разделов для записи в файл конфигурации
						var parts = match.Groups["path"].Value.Split(new [] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
						// Names compare ignoring case, so "[\Menu]" and "[\menu]" fill one
						// section. Missing levels are created on the way, and a header of only
						// backslashes leaves the current section at Root.
						section = result.Root;
						foreach (var sectionName in parts)
						{
							if (section.Children.All(x => !string.Equals(x.Name, sectionName, StringComparison.OrdinalIgnoreCase)))
							{
								section.Children.Add(new CfgSection(sectionName) { Parent = section });
							}

							section = section.Children.FirstOrDefault(x => string.Equals(x.Name, sectionName, StringComparison.OrdinalIgnoreCase));
						}

						skipSection = false;
					}
					catch
					{
						// Until the next header that parses, property lines are logged and skipped
						// rather than added to the wrong section.
						skipSection = true;
						VelveNixMain.PrintMessage("Error in section: '" + line + "'");
					}

					continue;
				}

				// является ли строка свойством раздела
				var matchProp = PropertyRegex.Match(line);
				if (matchProp.Success && matchProp.Length == line.Length)
				{
					if (skipSection)
					{
						VelveNixMain.PrintMessage("Skip line: '" + line + "'");
						continue;
					}

					// A key still holds "=" when the letter after an earlier "=" is not a type
					// letter, as in the "a=b=sX" case; such lines are rejected.
					if (matchProp.Groups["key"].Value.IndexOf('=') >= 0)
					{
						VelveNixMain.PrintMessage("Error in property key: '" + line + "'");
						continue;
					}

					var type = matchProp.Groups["type"].Value;
					if (type.Last() == 'i')
					{
						var value = matchProp.Groups["value"].Value;
						if (value.StartsWith("-")) // Если первый символ отрицательно число, то его убираем, что бы дальше проверка нашла корректное число
						{
							value = value.Substring(1);
						}

						// An empty value, or "-" alone, passes because All is true on an empty
						// sequence; "+5" or " 5" fails.
						if (!value.All(c => "0123456789".Contains(c)))
						{
							VelveNixMain.PrintMessage("Error in property value: '" + line + "'");
							continue;
						}
					}

					try
					{
						var k = matchProp.Groups["key"].Value; // имя свойства
						var t = type.Last().ToString(); // тип свойства
						var v = matchProp.Groups["value"].Value; // значение свойства
						section.Properties.Add(k, v, t, section); // запись свойства в текущий раздел
					}
					catch
					{
						VelveNixMain.PrintMessage("Error in property: '" + line + "'");
					}

					continue;
				}

				var matchInclude = IncludeRegex.Match(line);
				if (matchInclude.Success && matchInclude.Length == line.Length)
				{
					try
					{
						// файлы на подключение следует записывать при сохранении с указанием в нужных каталогах - их должны видеть как приложение, так и плагин
						result._allIncludes.Add(line); // строки записываются в выходной файл как есть

						var condition = matchInclude.Groups["condition"].Value; // условие подключения файла
						if (!string.IsNullOrEmpty(condition) && !VelveNixMain.EvaluateCondition(condition))
						{
							continue; // условия не выполняется, файл не подключается
						}

						var includeName = matchInclude.Groups["include"].Value; // имя файла
						if (string.IsNullOrEmpty(includeName))
						{
							continue;
						}

						// Only a bare name such as "menu.cfg" is looked for in AppDataDir\Config
						// and taken from there when it exists; "sub\menu.cfg" is used as written.
						// A name GetDirectoryName throws on counts as bare.
						if (!string.IsNullOrEmpty(appdataDir))
						{
							var found = false;
							try
							{
								if (!string.IsNullOrWhiteSpace(Path.GetDirectoryName(includeName)))
									found = true;
							}
							catch
							{
							}

							if (!found)
							{
								var appdataPath = Path.Combine(appdataDir, "Config", Path.GetFileName(includeName));
								if (File.Exists(appdataPath)) // файл найден в каталоге с конфигурациями пользователя
								{
									includeName = appdataPath;
								}
							}
						}

						if (File.Exists(includeName))
						{
							// Includes load recursively with no record of files already visited,
							// so include chains must not form a cycle.
							var includedFile = Load(includeName);
							includedFile.Condition = condition;
							result.Includes.Add(includedFile);
						}
						else
						{
							// вероятно, настройки лежат рядом с плагином - попытка прочитать их из этого расположения
							var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd(Path.DirectorySeparatorChar);
							// For a plugin folder ending in "bin" the search moves up one level,
							// e.g. "...\Plugin\bin\..\menu.cfg".
							if (dir.EndsWith("bin"))
								dir = Path.Combine(dir, "..\\");

							var includePath = Path.Combine(dir, includeName);
							if (File.Exists(includePath))
							{
								var includedFile = Load(includePath);
								includedFile.Condition = condition;
								result.Includes.Add(includedFile);
							}
						}
					}
					catch
					{
						VelveNixMain.PrintMessage("Error in include: '" + line + "'");
					}

					continue;
				}

				VelveNixMain.PrintMessage("Error in line: '" + line + "'");
			}

			result._hash = result.GetMD5Hash();

			return result;
		}

		/// <summary>
		/// Перезаписывает объект в файл
		/// </summary>
		/// <param name="fileName">Имя файла конфигурации</param>
		public void SaveAs(string fileName) => this.Save(fileName, true);

		/// <summary>
		/// Перезаписывает объект в файл
		/// </summary>
		/// <param name="fileName">Имя файла конфигурации</param>
		public void Save(string fileName, bool forceSave)
		{
			// сначала сохраняются include-файлы
			foreach (var include in this.Includes)
			{
				HostMgd.Native.Utils.StdDirs_GetValue("AppDataDir", out var appdata);
				var toolAssemblyFolder = new DirectoryInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));

				// Includes are written before the parent. When AppDataDir is known, a changed
				// include is moved to AppDataDir\Config under its short name and written there;
				// the file it was read from is not touched.
				if (include.WasChanged)
				{
					// попадают только modified include-ы - аккуратнее с save as, применение может быть ошибочным с точки зрения результата работы
					// include-файл лежит где-то не там рядом с плагином - скорее всего, его место - каталог пользователя
					var fileShortName = Path.GetFileName(include.FileName);
					if (!string.IsNullOrEmpty(appdata) && !string.IsNullOrEmpty(fileShortName))
					{
						// The parent's #include line is not rewritten; a bare name in it finds
						// this copy on the next Load, since AppDataDir\Config is searched first.
						include.FileName = Path.Combine(appdata, "Config", fileShortName); // перемещение файла в каталог пользователя
						include.Save(null, true);
					}
					else
					{
						include.Save(null, true); // сюда, вероятно, никогда не попадем
					}
				}
				else
				{
					// условия, позволяющие файлу весть себя "нормально":
					// - файл находится в каталоге пользователя
					// - файл находится около плагина и директорию плагина можно распознать
					var fileFullPath = Path.GetFullPath(include.FileName);
					// An unchanged include under AppDataDir or the parent of the plugin folder
					// stays put, and with forceSave false only its own changed includes get
					// written. One anywhere else is copied to AppDataDir\Config.
					if (fileFullPath.StartsWith(Path.GetFullPath(appdata)) || fileFullPath.StartsWith(Path.GetFullPath(toolAssemblyFolder.Parent.FullName)))
					{
						include.Save(null, false); // включенный файл лежит в правильном каталоге и не был модифицирован
					}
					else
					{
						// Файл был включен из неизвестного (возможно, случайного) каталога, попробуем поместить его в каталог пользователя
						include.FileName = Path.Combine(appdata, "Config", Path.GetFileName(include.FileName));
						include.Save(null, true);
					}
				}
			}

			// сам файл сохраняется только в том случае, если она действительно был изменен (для экономии ресурсов)
			if (forceSave || this.WasChanged)
			{
				var fn = fileName;
				// Without a given name the file's own full path is used; with neither, nothing is
				// written, though includes were already saved above.
				if (string.IsNullOrEmpty(fileName))
				{
					if (string.IsNullOrEmpty(this._fileName))
						return;
					fn = Path.GetFullPath(this._fileName);
				}

				using var fileStream = new FileStream(fn, FileMode.OpenOrCreate, FileAccess.Write);
				// OpenOrCreate keeps old bytes, so truncating stops a shorter text from leaving
				// the old tail behind.
				fileStream.SetLength(0);
					// Encoding.UTF8 writes the byte order mark, so Load reads the saved file back
					// as UTF-8.
					using var sw = new StreamWriter(fileStream, Encoding.UTF8);
					foreach (var property in this.Root.Properties)
					{
						sw.WriteLine(@"{0}={1}{2}", property.Name, property.Type, property.Value);
					}

					foreach (var section in this.Root.Children)
					{
						this.SaveSection(section, string.Empty, sw);
						sw.WriteLine();
					}

					// запись всех строк include
					foreach (var include in this._allIncludes)
					{
						sw.WriteLine(include);
					}
			}
		}

		/// <summary>
		/// Рекурсивная функция выводящая в указанный поток объект CfgSection и вложенных элементов
		/// </summary>
		/// <param name="section">Обрабатываемый CfgSection</param>
		/// <param name="path">Путь к родительам CfgSection. При создании потомка добавляется его имя</param>
		/// <param name="sw">Поток куда происходит вывод</param>
		private void SaveSection(CfgSection section, string path, StreamWriter sw)
		{
			// Every header carries the full path, e.g. "\Menu" then "\Menu\File", so Load can
			// rebuild the tree from each header alone.
			var newPath = $@"{path}\{section.Name}";
			sw.WriteLine(@"[{0}]", newPath);
			foreach (var property in section.Properties)
			{
				if (property.Type == "s" && property.Value.Length == 0 && property.Name.Equals("RealCommandName", StringComparison.OrdinalIgnoreCase))
					continue;
				sw.WriteLine(@"{0}={1}{2}", property.Name, property.Type, property.Value);
			}

			foreach (var subSection in section.Children)
			{
				this.SaveSection(subSection, newPath, sw);
			}
		}

		/// <summary>
		/// Включает файл в текущий конфигурационный файл
		/// </summary>
		/// <param name="fileName">Включаемый файл</param>
		public void AddInclude(string fileName)
		{
			// Only the bare name is written, with no condition, so on load it is looked up in
			// AppDataDir\Config first. Callers add the object to Includes themselves.
			this._allIncludes.Add("#include \"" + Path.GetFileName(fileName) + "\"");
		}

		/// <summary>
		/// Убирает из текущего конфигурационного файла включаемый файл
		/// </summary>
		/// <param name="fileName">Убираемый файл</param>
		public void RemoveInclude(string fileName)
		{
			// для include-файлов отбрасывание файлов в дереве идет только по одному уровню: если файл включен во включаемый файл, то отбраситывается из включаемого, а не основного файла (hardlink)
			foreach (var cfg in this._includes)
			{
				// Every nested include is searched in turn, so the file is dropped at whatever
				// depth it is included; an include that is the file itself is not descended into.
				if (cfg.FileName != fileName)
				{
					cfg.RemoveInclude(fileName);
				}
			}

			// FileName is compared exactly and case-sensitively, and only the first match at this
			// level is removed.
			var includeToRemove = this.Includes.Find(cf => cf.FileName == fileName);
			if (includeToRemove != null)
			{
				// теоретически, одно и то же условие может быть приписано подгружаемому файлу несколько раз, для такого алгоритм не сработает
				var foundInclude = this._allIncludes.FirstOrDefault(x => x.Contains(includeToRemove.Condition ?? string.Empty) && (x.Contains(Path.GetFileName(includeToRemove.FileName)) || x.Contains(includeToRemove.FileName)));
				if (foundInclude != null)
				{
					this._allIncludes.Remove(foundInclude);
				}

				this.Includes.Remove(includeToRemove); // из основного файла
			}
		}
	}
}
