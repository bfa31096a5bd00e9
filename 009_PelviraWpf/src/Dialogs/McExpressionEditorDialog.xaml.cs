/*
 * Lets a user edit an expression whose variables name properties of objects listed in a tree, and
 * returns the text together with the objects it uses. EditExpression loads the text into the rich
 * text box and the view model, shows the window modally, and reads the results back only after a
 * true dialog result. Each text change is copied into the view model, and a 750 ms timer then
 * evaluates it. A variable of the form "name.property" is resolved against the tree, and the
 * object is marked as used. The view model's three events are re-raised through the window's
 * events, so host code can supply objects and properties and can validate the expression.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Objects;

using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.UiCore;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.Validations;

using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

using System.Text.RegularExpressions;

namespace Pelvira.Wpf.Dialogs
{
	public partial class McExpressionEditorDialog : McWindow, IMcExpressionEditor
	{
		private partial class McExpressionEditorViewModel : ViewModelBase
		{
			public McExpressionEditorViewModel() : base()
			{
			}

			/// <summary>
			/// Receives the rich text box content with trailing spaces and line breaks trimmed.
			/// Setting it does not recalculate; the window's timer calls CalculateExpression later.
			/// </summary>
			public String Expression
			{
				get { return _expression; }
				set
				{
					if (_expression != value)
					{
						_expression = value;

						NotifyPropertyChanged("Expression");
					}					
				}
			}

			/// <summary>
			/// Written only by CalculateExpression. It holds either the number formatted in the
			/// current culture or the Error resource string.
			/// </summary>
			public String ExpressionResultText
			{
				get { return _expressionResultText; }
				private set
				{
					if (_expressionResultText != value)
					{
						_expressionResultText = value;

						NotifyPropertyChanged("ExpressionResultText");
					}
				}
			}

			/// <summary>
			/// Created lazily. The handler on SelectedItems makes DeleteObjectCommand re-query
			/// CanDeleteObject whenever the tree selection changes.
			/// </summary>
			public TreeViewModelBase ObjectTree
			{
				get 
				{
					if (_objectTree == null)
					{
						_objectTree = new TreeViewModelBase();

						_objectTree.SelectedItems.CollectionChanged += ObjectTree_SelectionChanged;
					}

					return _objectTree;
				}
			}
			
			public UICommand AddObjectsCommand
			{
				get 
				{
					if (_addObjectsCommand == null)
					{
						_addObjectsCommand = new UICommand(AddObjects)
						{
							Description = McExpressionEditorResources.AddObjectsCommandDescription,
							CommonImageIdentifier = 163
						};
					}

					return _addObjectsCommand;
				}
			}

			/// <summary>
			/// The command parameter must be the dialog. Without it, or if HideWindow fails,
			/// nothing happens. Ids come from an ObjectsSelecting handler when one is attached, and
			/// otherwise from an interactive pick. New ids are appended under generated names. The
			/// window is shown again after the pick even when nothing was chosen.
			/// </summary>
			private void AddObjects(DelegateCommand command, Object parameter)
			{
				McExpressionEditorDialog expressionEditor = parameter as McExpressionEditorDialog;
				if (expressionEditor == null)
				{
					return;
				}
				
				if (!expressionEditor.HideWindow())
				{
					return;
				}
				
				List<McObjectId> objectIds = null;

				if (ObjectsSelecting != null)
				{
					McExpressionEditorObjectsSelectingEventArgs e = new McExpressionEditorObjectsSelectingEventArgs();

					ObjectsSelecting(this, e);

					if (e.ObjectIds != null)
					{
						objectIds = new List<McObjectId>(e.ObjectIds);
					}
				}
				else
				{
					// The user's current selection is remembered and cleared so that the pick
					// starts empty. It is restored after SelectObjects returns.
					List<McObjectId> selectedObjectIds = McObjectManager.SelectionSet.CurrentSelection;

					McObjectManager.SelectionSet.RemoveFromSelection(McObjectManager.SelectionSet.CurrentSelection);

					objectIds = new List<McObjectId>();

					McObjectManager.SelectObjects(McExpressionEditorResources.SelectObjectsPrompt, objectIds);

					McObjectManager.SelectionSet.SetSelection(selectedObjectIds);
				}

				if (objectIds != null && objectIds.Count > 0)
				{
					IItemsCollection objectTreeItems = ObjectTree.Items;

					// Drops ids already in the tree, so an existing object is not added twice.
					// List.Remove drops only the first matching entry per tree item.
					foreach (ObjectTreeItemViewModel objectItem in objectTreeItems)
					{
						objectIds.Remove(objectItem.ObjectId);
					}

					foreach (McObjectId objectId in objectIds)
					{
						// Each new object gets the next free "Object<n>" name and shares
						// TreeItem_PropertySelecting for loading its properties.
						ObjectTreeItemViewModel itemViewModel = ObjectTreeItemViewModel.Create(GetNextDefaultNameForObject(), objectId, TreeItem_PropertySelecting);

						objectTreeItems.Add(itemViewModel);
					}
				}
				
				expressionEditor.ShowWindow();
			}
			
			public UICommand DeleteObjectCommand
			{
				get 
				{
					if (_deleteObjectCommand == null)
					{
						_deleteObjectCommand = new UICommand(DeleteObject, CanDeleteObject)
						{
							Description = McExpressionEditorResources.DeleteObjectCommandDescription,
							CommonImageIdentifier = 3
						};
					}

					return _deleteObjectCommand;
				}
			}

			/// <summary>
			/// Removes only the first selected item, and only if it is an object node; a selected
			/// property row is ignored.
			/// </summary>
			private void DeleteObject(DelegateCommand command, Object parameter)
			{
				IItemsCollection selectedObjectItems = ObjectTree.SelectedItems;

				if (selectedObjectItems.Count > 0)
				{
					ObjectTreeItemViewModel objectItem = selectedObjectItems[0] as ObjectTreeItemViewModel;
					
					if (objectItem != null)
					{
						ObjectTree.Items.Remove(objectItem);
					}
				}
			}

			/// <summary>
			/// Disabled with an empty selection, when the first selected item is not an object
			/// node, or when it is the "this" object. The object passed as thisObject therefore
			/// cannot be removed.
			/// </summary>
			private Boolean CanDeleteObject(DelegateCommand command, Object parameter)
			{
				IItemsCollection selectedObjectItems = ObjectTree.SelectedItems;

				if (selectedObjectItems.Count > 0)
				{
					ObjectTreeItemViewModel objectItem = selectedObjectItems[0] as ObjectTreeItemViewModel;
					return objectItem != null && objectItem.ObjectName != "this";
				}
				
				return false;
			}
			
			public DelegateCommand CommitExpressionCommand
			{
				get
				{
					if (_commitExpressionCommand == null)
					{
						_commitExpressionCommand = new DelegateCommand(CommitExpression);
					}
					
					return _commitExpressionCommand;
				}
			}
			
			/// <summary>
			/// With no ExpressionValidating handler, the dialog closes with a true result. A
			/// handler that sets a non-empty Message shows an error box and keeps the dialog open.
			/// Setting DialogResult closes the modal window.
			/// </summary>
			private void CommitExpression(DelegateCommand command, Object parameter)
			{
				McExpressionEditorDialog dialog = parameter as McExpressionEditorDialog;
				if (dialog == null)
				{
					return;
				}
				
				Boolean goExit = true;
				
				if (ExpressionValidating != null)
				{
					Dictionary<String, McObjectId> attachedObjects = null;
					// Arguments are evaluated left to right, so GetExpression fills
					// attachedObjects before it is passed as the second argument.
					McExpressionEditorExpressionValidatingEventArgs e = new McExpressionEditorExpressionValidatingEventArgs(GetExpression(out attachedObjects), attachedObjects);

					ExpressionValidating(this, e);

					String message = e.Message;
					if (!String.IsNullOrEmpty(message))
					{
						MessageBox.Show(dialog, message, McExpressionEditorResources.Error, MessageBoxButton.OK, MessageBoxImage.Error);

						goExit = false;
					}
				}

				if (goExit)
				{
					dialog.DialogResult = true;
				}
			}
			
			public event EventHandler<McExpressionEditorExpressionValidatingEventArgs> ExpressionValidating;

			public event EventHandler<McExpressionEditorObjectsSelectingEventArgs> ObjectsSelecting;

			public event EventHandler<McExpressionEditorPropertiesSelectingEventArgs> PropertiesSelecting;
			
			/// <summary>
			/// Returns the current text and only the objects flagged UsedInExpression. That flag is
			/// set only when an evaluation resolved one of the object's properties.
			/// </summary>
			public String GetExpression(out Dictionary<String, McObjectId> attachedObjects)
			{
				attachedObjects = new Dictionary<String, McObjectId>();

				foreach (ObjectTreeItemViewModel objectItem in ObjectTree.Items)
				{
					if (objectItem.UsedInExpression)
					{
						attachedObjects.Add(objectItem.ObjectName, objectItem.ObjectId);
					}
				}
				
				return Expression;
			}

			/// <summary>
			/// Rebuilds the tree from scratch. "this" comes first when thisObject is not null.
			/// Attached entries with a null id, or with a name already used (including "this"), are
			/// skipped. The expression is evaluated at once, so the result text and used flags are
			/// ready without the timer.
			/// </summary>
			public void SetExpression(String expression, McObjectId thisObject, Dictionary<String, McObjectId> attachedObjects)
			{
				Expression = expression;

				IItemsCollection objectItems = ObjectTree.Items;

				objectItems.Clear();

				List<String> usedObjectNames = new List<String>();

				if (!thisObject.IsNull)
				{
					objectItems.Add(ObjectTreeItemViewModel.Create("this", thisObject, TreeItem_PropertySelecting));

					usedObjectNames.Add("this");
				}

				if (attachedObjects != null)
				{
					foreach (KeyValuePair<String, McObjectId> nameToObject in attachedObjects)
					{
						String objectName = nameToObject.Key;
						McObjectId objectId = nameToObject.Value;

						if (!objectId.IsNull && !usedObjectNames.Contains(objectName))
						{
							ObjectTreeItemViewModel itemViewModel = ObjectTreeItemViewModel.Create(objectName, objectId, TreeItem_PropertySelecting);

							objectItems.Add(itemViewModel);

							usedObjectNames.Add(objectName);
						}
					}
				}

				CalculateExpression();
			}

			/// <summary>Computes the expression, its variables resolved from the object tree, and shows the result.</summary>
			internal void CalculateExpression()
			{
				// A new calculator is used for each evaluation and disposed afterwards. Its
				// handlers are attached before Calculate so that variables can be resolved.
				using (McParserCalculator calculator = new McParserCalculator())
				{
					calculator.SyntaxError += Calculator_SyntaxError;
					calculator.VariableNotFound += Calculator_VariableNotFound;
					// For example, a result of 2.5 under a culture with a decimal comma displays
					// as "2,5".
					ExpressionResultText = calculator.Calculate(Expression, out double result)
						? result.ToString(System.Globalization.CultureInfo.CurrentCulture)
						: McExpressionEditorResources.Error;
				}
			}

			private void Calculator_SyntaxError(object sender, ParserSyntaxErrorEventArgs e)
			{
			}
			
			/// <summary>
			/// Resolves a variable the calculator does not know by splitting it at the first dot.
			/// "this.Radius" looks up object "this" and property "Radius". The first object with
			/// that name wins. A missing property, an unknown object or a name without a dot leaves
			/// the variable unresolved.
			/// </summary>
			private void Calculator_VariableNotFound(object sender, ParserVariableNotFoundEventArgs e)
			{
				Match match = VariableRegex.Match(e.VariableName);
				if (!match.Success)
				{
					return;
				}

				foreach (ObjectTreeItemViewModel objectItem in ObjectTree.Items)
				{
					if (objectItem.ObjectName == match.Groups[1].Value)
					{
						PropertyTreeItemViewModel propertyItem = objectItem.GetPropertyItem(match.Groups[2].Value);

						if (propertyItem == null)
						{
							break;
						}

						e.VariableValue = propertyItem.PropertyValue;
						objectItem.UsedInExpression = true;

						return;
					}
				}
			}

			/// <summary>
			/// Yields "Object" plus a counter that starts at 0. The counter advances even past
			/// taken names, so numbers freed by deletion are not reused. With Object0 in the tree,
			/// the first call returns "Object1" and leaves the counter at 2. An empty string is
			/// returned only when the counter reaches Int32.MaxValue.
			/// </summary>
			private String GetNextDefaultNameForObject()
			{
				IItemsCollection objectItems = ObjectTree.Items;

				while (_lastDefaultObjectNumber < Int32.MaxValue)
				{
					String nextDefaultName = "Object" + _lastDefaultObjectNumber;
					Boolean nameExist = false;

					foreach (ObjectTreeItemViewModel objectItem in objectItems)
					{
						if (objectItem.ObjectName == nextDefaultName)
						{
							nameExist = true;

							break;
						}
					}

					_lastDefaultObjectNumber++;

					if (!nameExist)
					{
						return nextDefaultName;
					}
				}

				return String.Empty;
			}
			
			private void ObjectTree_SelectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				DeleteObjectCommand.RaiseCanExecuteChanged();
			}
			
			/// <summary>
			/// Called by ObjectTreeItemViewModel.Update. Returns false without a
			/// PropertiesSelecting handler, so the item reads browsable properties itself. With a
			/// handler it returns true, and if the handler leaves Properties null, the item gets no
			/// property rows.
			/// </summary>
			private Boolean TreeItem_PropertySelecting(McObjectId objectId, out Dictionary<String, Object> properties)
			{
				properties = null;

				if (PropertiesSelecting == null)
				{
					return false;
				}

				McExpressionEditorPropertiesSelectingEventArgs e = new McExpressionEditorPropertiesSelectingEventArgs(objectId);
				
				PropertiesSelecting(this, e);

				properties = e.Properties;

				return true;
			}
			

			/// <summary>
			/// Group 1 is one or more word characters, '|', '_' or spaces from the start up to the
			/// first dot. Group 2 is everything after that dot.
			/// </summary>
			private static readonly Regex VariableRegex = new Regex(@"\A([\w|_| ]+)\.(.+)", RegexOptions.Compiled);
			
			private TreeViewModelBase _objectTree;
			/// <summary>
			/// Next number that GetNextDefaultNameForObject tries. It only increases.
			/// </summary>
			private Int32 _lastDefaultObjectNumber;

			private String _expression;
			private String _expressionResultText;

			private UICommand _addObjectsCommand;
			private UICommand _deleteObjectCommand;

			private DelegateCommand _commitExpressionCommand;
		}
		
		/// <summary>
		/// One tree node per object. Its children are property rows, and a name map lets variable
		/// resolution find a property without scanning them.
		/// </summary>
		private class ObjectTreeItemViewModel : TreeItemViewModelBase
		{
			/// <summary>
			/// Private so that items are built through Create, which runs Update to load the class
			/// name and properties.
			/// </summary>
			private ObjectTreeItemViewModel(String objectName, McObjectId objectId, GetPropertiesOfObjectCallback getPropertiesOfObjectCallback) : base()
			{
				_objectName = objectName;
				_objectId = objectId;
				
				_getPropertiesOfObjectCallback = getPropertiesOfObjectCallback;
			}

			/// <summary>
			/// Changing the id reloads the class name and the property rows.
			/// </summary>
			public McObjectId ObjectId
			{
				get { return _objectId; }
				set
				{
					if (_objectId != value)
					{
						_objectId = value;

						NotifyPropertyChanged("ObjectId");

						Update();
					}
				}
			}
			
			public String ObjectClassName
			{
				get { return _objectClassName; }
				private set
				{
					if (_objectClassName != value)
					{
						_objectClassName = value;

						NotifyPropertyChanged("ObjectClassName");
					}
				}
			}

			public String ObjectName
			{
				get { return _objectName; }
				set
				{
					if (_objectName != value)
					{
						_objectName = value;

						NotifyPropertyChanged("ObjectName");
					}
				}
			}

			public Boolean UsedInExpression
			{
				get { return _usedInExpression; }
				set
				{
					if (_usedInExpression != value)
					{
						_usedInExpression = value;

						NotifyPropertyChanged("UsedInExpression");
					}
				}
			}
			
			public static ObjectTreeItemViewModel Create(String objectName, McObjectId objectId, GetPropertiesOfObjectCallback getPropertiesOfObjectCallback)
			{
				ObjectTreeItemViewModel objectTreeItemViewModel = new ObjectTreeItemViewModel(objectName, objectId, getPropertiesOfObjectCallback);

				objectTreeItemViewModel.Update();

				return objectTreeItemViewModel;
			}

			/// <summary>
			/// Returns null when no property of that name was loaded.
			/// </summary>
			public PropertyTreeItemViewModel GetPropertyItem(String propertyName)
			{
				PropertyTreeItemViewModel propertyItem;

				_propertyNameToPropertyTreeItemMap.TryGetValue(propertyName, out propertyItem);

				return propertyItem;
			}

			/// <summary>
			/// Refills the property rows and the name map together so that they stay in step. The
			/// class name changes only when the id opens an object; otherwise it keeps its previous
			/// value. Empty property names are skipped, and for a repeated name the first value
			/// wins.
			/// </summary>
			private void Update()
			{
				McObjectId objectId = ObjectId;
				
				McObject obj = objectId.GetObject();

				if (obj != null)
				{
					ObjectClassName = McObjectManager.GetClassName(obj.ClassID);
				}

				IItemsCollection propertyItems = Items;

				propertyItems.Clear();

				_propertyNameToPropertyTreeItemMap.Clear();
				
				Dictionary<String, Object> properties = null;

				// Falls back to the object's own browsable properties when there is no callback or
				// the callback returns false.
				if (_getPropertiesOfObjectCallback == null || !_getPropertiesOfObjectCallback(objectId, out properties))
				{
					properties = new Dictionary<String, Object>();

					McPropertySource mcPropertySource = objectId.GetObjectOfType<McPropertySource>();
					if (mcPropertySource != null)
					{
						foreach (McProperty prop in mcPropertySource.ObjectProperties.GetProps())
						{
							if (prop.IsBrowsable)
							{
								properties.Add(prop.Name, prop.GetValue());
							}
						}
					}
				}
				
				if (properties != null)
				{
					foreach (KeyValuePair<String, Object> nameToValue in properties)
					{
						String propertyName = nameToValue.Key;

						if (!String.IsNullOrEmpty(propertyName) && !_propertyNameToPropertyTreeItemMap.ContainsKey(propertyName))
						{
							PropertyTreeItemViewModel propertyItem = new PropertyTreeItemViewModel(propertyName, nameToValue.Value);

							propertyItems.Add(propertyItem);
							_propertyNameToPropertyTreeItemMap.Add(propertyName, propertyItem);
						}
					}
				}
			}
			
			private GetPropertiesOfObjectCallback _getPropertiesOfObjectCallback;
			private readonly Dictionary<String, PropertyTreeItemViewModel> _propertyNameToPropertyTreeItemMap = new Dictionary<String, PropertyTreeItemViewModel>();

			private McObjectId _objectId;
			
			private String _objectClassName;
			private String _objectName;

			private Boolean _usedInExpression;
		}
		
		/// <summary>
		/// Leaf row holding a property's name and the value captured when the parent item was
		/// updated. That value becomes the variable value in calculation.
		/// </summary>
		private class PropertyTreeItemViewModel : TreeItemViewModelBase
		{
			public PropertyTreeItemViewModel(String propertyName, Object propertyValue) : base()
			{
				_propertyName = propertyName;
				_propertyValue = propertyValue;
			}

			public String PropertyName { get { return _propertyName; } }
			public Object PropertyValue { get { return _propertyValue; } }
			
			private String _propertyName;
			private Object _propertyValue;
		}
		
		/// <summary>
		/// Returning true means the caller supplied the properties, possibly null. Returning false
		/// asks the item to read them itself.
		/// </summary>
		private delegate Boolean GetPropertiesOfObjectCallback(McObjectId objectId, out Dictionary<String, Object> properties);

		/// <summary>
		/// Delay in milliseconds between the last text change and evaluation.
		/// </summary>
		private const Int32 CalculateTimeout = 750;
				
		private DispatcherTimer _calculateTimer;

		/// <summary>
		/// Handlers of the window's public events. The view model's events are forwarded to them
		/// with the window as sender.
		/// </summary>
		private EventHandler<McExpressionEditorExpressionValidatingEventArgs> _expressionValidating;
		private EventHandler<McExpressionEditorObjectsSelectingEventArgs> _objectsSelecting;
		private EventHandler<McExpressionEditorPropertiesSelectingEventArgs> _propertiesSelecting;

		/// <summary>
		/// Makes DataContext pass through CoerceDataContext for every window of this type.
		/// </summary>
		static McExpressionEditorDialog()
		{
			FrameworkElement.DataContextProperty.OverrideMetadata(typeof(McExpressionEditorDialog), new FrameworkPropertyMetadata(null, null, CoerceDataContext));
		}

		public McExpressionEditorDialog() : base()
		{
			InitializeComponent();
			
			McExpressionEditorViewModel dataContext = new McExpressionEditorViewModel();
			
			dataContext.ExpressionValidating += ExpressionEditorViewModel_ExpressionValidating;
			dataContext.ObjectsSelecting += ExpressionEditorViewModel_ObjectsSelecting;
			dataContext.PropertiesSelecting += ExpressionEditorViewModel_PropertiesSelecting;
			
			DataContext = dataContext;
		}

		/// <summary>
		/// Keeps the first McExpressionEditorViewModel assigned as DataContext. Later assignments,
		/// including inherited ones, are coerced back to it. While no value is held, anything other
		/// than that view model is coerced to null.
		/// </summary>
		private static Object CoerceDataContext(DependencyObject d, Object baseValue)
		{
			Object dataContext = d.GetValue(DataContextProperty);
			if (dataContext == null)
			{
				if (!(baseValue is McExpressionEditorViewModel))
				{
					return null;
				}

				return baseValue;
			}

			return dataContext;
		}

		/// <summary>
		/// Created lazily on the window's dispatcher. It is stopped and restarted by text changes
		/// and fires CalculateTimer_Tick.
		/// </summary>
		private DispatcherTimer CalculateTimer
		{
			get
			{
				if (_calculateTimer == null)
				{
					_calculateTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, CalculateTimeout),
																DispatcherPriority.Normal,
																CalculateTimer_Tick,
																Dispatcher);
				}

				return _calculateTimer;
			}
		}

		/// <summary>
		/// A null expression shows as empty text in the box but reaches the view model as null.
		/// </summary>
		private void SetExpression(String expression, McObjectId thisObject, Dictionary<String, McObjectId> attachedObjects)
		{
			TextRange textRange = new TextRange(_expressionTextBox.Document.ContentStart, _expressionTextBox.Document.ContentEnd);

			textRange.Text = expression != null ? expression : String.Empty;
			
			McExpressionEditorViewModel viewModel = DataContext as McExpressionEditorViewModel;
			if (viewModel != null)
			{
				viewModel.SetExpression(expression, thisObject, attachedObjects);
			}
		}

		/// <summary>
		/// Returns null text and a null dictionary when DataContext is not the view model.
		/// </summary>
		private String GetExpression(out Dictionary<String, McObjectId> attachedObjects)
		{
			McExpressionEditorViewModel viewModel = DataContext as McExpressionEditorViewModel;
			if (viewModel != null)
			{
				return viewModel.GetExpression(out attachedObjects);
			}

			attachedObjects = null;

			return null;
		}

		/// <summary>
		/// Restarting the timer on every change debounces evaluation, so it runs once 750 ms after
		/// typing pauses. The trim removes the line break that the document text ends with.
		/// </summary>
		private void ExpressionTextBox_TextChanged(Object sender, TextChangedEventArgs e)
		{
			CalculateTimer.Stop();

			McExpressionEditorViewModel viewModel = DataContext as McExpressionEditorViewModel;
			if (viewModel != null)
			{
				TextRange textRange = new TextRange(_expressionTextBox.Document.ContentStart, _expressionTextBox.Document.ContentEnd);

				viewModel.Expression = textRange.Text.TrimEnd(new Char[] { ' ', '\r', '\n' } );
			}
			
			CalculateTimer.Start();
		}

		/// <summary>
		/// Stopping first makes the timer fire once per burst of edits rather than repeating.
		/// </summary>
		private void CalculateTimer_Tick(Object sender, EventArgs e)
		{
			CalculateTimer.Stop();

			McExpressionEditorViewModel viewModel = DataContext as McExpressionEditorViewModel;
			if (viewModel != null)
			{
				viewModel.CalculateExpression();
			}
		}
		
		/// <summary>
		/// Re-raises the view model's event with the window as sender; the same is done for the
		/// next two events.
		/// </summary>
		private void ExpressionEditorViewModel_ExpressionValidating(Object sender, McExpressionEditorExpressionValidatingEventArgs e)
		{
			if (_expressionValidating != null)
			{
				_expressionValidating(this, e);
			}
		}

		private void ExpressionEditorViewModel_ObjectsSelecting(Object sender, McExpressionEditorObjectsSelectingEventArgs e)
		{
			if (_objectsSelecting != null)
			{
				_objectsSelecting(this, e);
			}
		}

		private void ExpressionEditorViewModel_PropertiesSelecting(Object sender, McExpressionEditorPropertiesSelectingEventArgs e)
		{
			if (_propertiesSelecting != null)
			{
				_propertiesSelecting(this, e);
			}
		}
		
		public event EventHandler<McExpressionEditorExpressionValidatingEventArgs> ExpressionValidating
		{
			add { _expressionValidating += value; }
			remove { _expressionValidating -= value; }
		}

		public event EventHandler<McExpressionEditorObjectsSelectingEventArgs> ObjectsSelecting
		{
			add { _objectsSelecting += value; }
			remove { _objectsSelecting -= value; }
		}

		public event EventHandler<McExpressionEditorPropertiesSelectingEventArgs> PropertiesSelecting
		{
			add { _propertiesSelecting += value; }
			remove { _propertiesSelecting -= value; }
		}

		/// <summary>
		/// Returns true, and updates both ref arguments, only when the dialog closes with true and
		/// the text differs from the input. If only the attached objects changed while the text
		/// stayed the same, the result is false and the caller's dictionary is left as it was.
		/// </summary>
		public Boolean EditExpression(ref string expression, McObjectId thisObject, ref Dictionary<String, McObjectId> attachedObjects, IntPtr hWndOwner)
		{
			SetExpression(expression, thisObject, attachedObjects);

			Boolean? retValue = ShowDialog(hWndOwner);
			if (retValue.HasValue && retValue.Value)
			{
				Dictionary<String, McObjectId> retAttachedObjects = null;
				String retExpression = GetExpression(out retAttachedObjects);

				if (expression != retExpression)
				{
					expression = retExpression;
					attachedObjects = retAttachedObjects;

					return true;
				}
			}

			return false;
		}
	}
}
