using System;
using System.Text;


namespace Pelvira.Text.RTF
{
    /// <summary>
    /// Представляет элемент RTF документа.
    /// </summary>
    public class Fragment : ICloneable
    {
        private Node  _parent;
		
		#region Public members
			
			/// <summary>
			/// Ссылка на родительский узел.
			/// Если фрагмент был получен с помощью Parse, естественно, родительский обязательно есть, если только это не корневой фрагмент.
			/// В некоторых случаях возможна ситуация, когда ссылка на родительский фрагмент нужна просто для обработки, однако родительский фрагмент в данных не указан. В этом случае метод должен создавать нужный фрагмент, делать на него ссылку и, очевидно, добавить его в коллекцию в вышестоящем фрагменте.
			/// </summary>
			public Node Parent 
			{ 
				get { return _parent; } 
				set { _parent = value; } 
			}

			 /// <summary>
			/// Создает экземпляр класса <see cref="Fragment"/>
			/// </summary>
			public Fragment(){}


			#region Methods
			/// <summary>
			/// Создает копию данного объекта
			/// </summary>
			/// <returns></returns>
			public virtual object Clone()
			{
				// The base clone carries no parent; subclasses override it to copy their data.
				return new Fragment();
			}
			#endregion
		#endregion

		#region Plain members

		/// <summary>
		/// Возвращает кодовую страницу RTF, которая применяется к данному фрагменту (члену)
		/// </summary>
		protected virtual System.Text.Encoding Encoding 
		{
			get 
			{
				// With no parent the encoding is null; Node overrides this to read its own ansicpg
				// first.
				return _parent == null ? null : _parent.Encoding;
			}
		}
		/// <summary>
		/// Возвращает последний примененный тег с указанным именем
		/// Примечание: на данный момент нет логого способа сверить стек тегов. ОСобенно если имена совпадают. В связи с эти на данный момент класс игнорирует треугольные скобки и т.п.
		/// </summary>
		/// <param name="tagName">Имя тега (без обратных слэшев)</param>
		/// <returns></returns>
		protected Tag GetActualTag(string tagName)
		{
			// Only earlier siblings are searched, so a tag set in an enclosing group is not found.
			if (this.Parent == null) return null;
			
			Node Parent_node = this.Parent as Node;
			
			if(Parent_node == null) return null;
	    	
			int ind = Parent_node.Fragments.IndexOf(this);
	    	
			if (ind == -1)
				return null;
	        	
			// Scanning backwards returns the closest preceding tag of that name.
			for (ind--; ind >= 0; ind--)
				if (Parent_node.Fragments[ind] is Tag)
				{
					Tag tag = Parent_node.Fragments[ind] as Tag;
					if (tag.Name == tagName)
						return tag;
				}
			return null;
		}


		#endregion
    }
}
