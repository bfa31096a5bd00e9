namespace Pelvira.Geometry
{
	using System;
	using System.Runtime.InteropServices;

	using Pelvira;

	/// <summary>
	/// Текстовый объект.
	/// </summary>
	[Serializable]
	public partial class TextGeom : GeEntity3d, ICloneable, IMcStreamSerializable
	{

		/// <summary>
		/// Конструктор для использования в библиотеках.
		/// </summary>
		/// <param name="inTxt">Подготовленный текст.</param>
		/// <param name="needDelete">Способ владения неуправляемым объектом.</param>
		internal unsafe TextGeom(mcsText* inTxt, GeEntityDelFlag needDelete)
			: base(needDelete)
		{
			// A null inTxt throws. ok then stays false, and the finally block disposes the partly
			// built wrapper. A non-null pointer is adopted without copying.
			bool ok = false;
			try
			{
				if (inTxt == null)
				{
					String className = GetType().ToString();
					throw new System.NullReferenceException(
						"Р\u0098СЃРєР»СЋС‡РµРЅРёРµ РІ РєРѕРЅСЃС‚СЂСѓРєС‚РѕСЂРµ РѕР±СЉРµРєС‚Р° С‚РёРїР° " + className);
				}
				m_pUmObj = inTxt;
				ok = true;
			}
			finally
			{
				if (!ok)
					Dispose(true);  // there had been an exception -> cleanup everything
			}
		}

		#region - #converters -

		/// <summary>
		/// No null check here: a null pVal throws NullReferenceException.
		/// </summary>
		internal static unsafe mcsText* ToNative(TextGeom pVal)
		{
			return (mcsText*)pVal.m_pUmObj;
		}

		#endregion


		#region - #streaming -

		public virtual unsafe hresult write(McStream stream)
		{
			bool ret = NativeMethods.text_write((mcsText*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			// The native result is a bool and is returned through hresult's conversion from bool.
			return ret;
		}

		public virtual unsafe hresult read(McStream stream)
		{
			bool ret = NativeMethods.text_read((mcsText*)m_pUmObj, stream.m_pS);
			GC.KeepAlive(this);
			return ret;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SupportMcStreamSerialization()
		{
			return true;
		}

		#endregion


		/// <summary>
		/// Текст, из которого создали образ.
		/// </summary>
		public unsafe System.String Text
		{
			get
			{
				// The native text is copied into a managed string first. KeepAlive comes after the
				// copy, so the wrapper stays alive while the native buffer is read.
				String ret = new String(NativeMethods.text_getText((mcsText*)m_pUmObj));
				GC.KeepAlive(this);
				return ret;
			}
		}

		/// <summary>
		/// Ширина выделенного в тексте участка.
		/// Ширина <see cref="TextFlags.fOblique"/> наклоненного участка.
		/// </summary>
		public unsafe double Width
		{
			// Width, Height, Oblique and Scale are write-only here. Each value goes to native code
			// as given, with no range check in this class.
			set
			{
				NativeMethods.text_setWidth((mcsText*)m_pUmObj, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Высота текста.
		/// </summary>
		public unsafe double Height
		{
			set
			{
				NativeMethods.text_setHeight((mcsText*)m_pUmObj, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Угол наклона текста.
		/// </summary>
		public unsafe double Oblique
		{
			set
			{
				NativeMethods.text_setOblique((mcsText*)m_pUmObj, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Множитель, на который домножаются линейные размеры текста при выполнении подготовки.
		/// </summary>
		public unsafe double Scale
		{
			set
			{
				NativeMethods.text_setScale((mcsText*)m_pUmObj, value);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Функция подготовки текста.
		/// При этом в текст записывается рамка для текста.
		/// </summary>
		/// <param name="boundBlock">Рамка для текста.</param>
		public unsafe void Prepare(out BoundBlock boundBlock)
		{
			// A new BoundBlock is created first, so that text_prepare can write the frame through
			// its native pointer.
			boundBlock = new BoundBlock();
			NativeMethods.text_prepare((mcsText*)m_pUmObj, boundBlock.m_pboundBlock);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Функция подготовки текста.
		/// </summary>
		public unsafe void Prepare()
		{
			// null parameter
			NativeMethods.text_prepare((mcsText*)m_pUmObj, null);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Функция проверки типа текстового объекта.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(GeEntityId entType)
		{
			// True only for geTextGeom; the base is not asked.
			return entType == GeEntityId.geTextGeom;
		}

		public override GeEntityId Type
		{
			get
			{
				return GeEntityId.geTextGeom;
			}
		}

		/// <summary>
		/// Функция копирования текстового объекта.
		/// </summary>
		public override unsafe object Clone()
		{
			// Hands the wrapped native pointer to the single-argument constructor.
			return new TextGeom((mcsText*)m_pUmObj);
		}
	}
}
