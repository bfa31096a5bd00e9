/*
 * Wraps native objects behind managed classes. Each handle class holds a typed native pointer and
 * calls ReleasePointer on both of its dispose paths. Entity wrappers such as McScriptObject,
 * HistoryItem, CoordSysObject and WorkPoint fetch their typed interface pointer once, through a
 * temporary handle built from GetIntPtr(), and cache it until mcs_reset clears it.
 * McParserCalculator creates an McParser on first use, turns each expression into an assignment
 * script and forwards the parser's events with positions shifted back into the caller's text.
 * StatusInfoData collects records read from native history-item error info and reduces them to one
 * overall severity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Objects;
using Pelvira.Runtime;

internal partial class StdPartHandle : System.IDisposable
{
	/// <summary>
	/// Native pointer handed out unchanged by the implicit conversion below; this code does not
	/// copy or reference-count it.
	/// </summary>
	public unsafe IMcStdPart* StdPartPointer;

	/// <summary>
	/// Both branches call ReleasePointer, so explicit disposal and the finalizer path release in
	/// the same way; the flag only selects the early return.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			return;
		}
		ReleasePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		// Suppressing finalization after the release keeps the runtime from also finalizing an
		// object whose pointer is already released.
		GC.SuppressFinalize(this);
	}

	private void FinalizePointer()
	{
		ReleasePointer();
	}

	/// <summary>
	/// Lets a handle be passed wherever the native pointer type is expected; a null handle throws
	/// NullReferenceException because n is dereferenced.
	/// </summary>
	public unsafe static implicit operator IMcStdPart*(StdPartHandle n)
	{
		return n.StdPartPointer;
	}
}
namespace Pelvira.Objects
{
	public class McParametricCalculator : IDisposable
	{
		/// <summary>
		/// Null once released; ReleaseCalculator tests it and then nulls it, so a second Dispose
		/// skips the native calls.
		/// </summary>
		private unsafe McStdPartCalculator* m_pCalc;

		/// <summary>
		/// Both paths run ReleaseCalculator, so the native calculator is released whether disposal
		/// is explicit or comes from finalization.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseCalculator();
				return;
			}
			ReleaseCalculator();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void ReleaseCalculator()
		{
			unsafe
			{
				// The native object goes to Module1.acqe before Module1.delete, and the field is
				// nulled only after both calls.
				McStdPartCalculator* calculator = m_pCalc;
				if (calculator != null)
				{
					Module1.acqe((NativeSlot101*)calculator);
					Module1.delete(calculator, 8uL);
					m_pCalc = null;
				}
				// Keeps this wrapper reachable until the native calls above finish, so
				// finalization cannot start part-way through the release.
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Finalizer-side entry point; it shares the single null-guarded release with Dispose.
		/// </summary>
		private void FinalizeCalculator()
		{
			ReleaseCalculator();
		}
	}

	public class McScriptObject : McPropertySource
	{
		/// <summary>
		/// The cached pointer is left out of serialization; mcs_reset clears it and GetImpObj
		/// refills it on demand.
		/// </summary>
		[NonSerialized]
		internal unsafe IMcScriptObject* m_pClass;

		/// <summary>
		/// The same native pointer is passed to the base as a property source, while m_pClass stays
		/// null until the first GetImpObj call.
		/// </summary>
		internal unsafe McScriptObject(IMcScriptObject* p)
			: base((IMcPropertySource*)(void*)p)
		{
		}

		/// <summary>
		/// On the first call, wraps GetIntPtr() in a temporary ScriptObjectHandle, copies its typed
		/// pointer into m_pClass and disposes the handle; later calls return the cache without
		/// touching GetIntPtr.
		/// </summary>
		internal unsafe IMcScriptObject* GetImpObj()
		{
			ScriptObjectHandle obj = null;
			if (m_pClass == null)
			{
				ScriptObjectHandle handle = new ScriptObjectHandle((IUnknown*)(void*)GetIntPtr());
				// If reading the pointer throws, pointerTaken stays false and the finally block
				// disposes the handle before the exception propagates; on success the line after
				// the finally disposes it.
				bool pointerTaken = false;
				try
				{
					obj = handle;
					m_pClass = (IMcScriptObject*)(void*)handle.ScriptObjectPointer;
					pointerTaken = true;
				}
				finally
				{
					if (!pointerTaken)
					{
						((System.IDisposable)obj)?.Dispose();
					}
				}
				((System.IDisposable)handle)?.Dispose();
			}
			// Returns whatever pointer the handle held, including null, and that value stays
			// cached until mcs_reset.
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// The cache is cleared before the base reset, so the next GetImpObj fetches the
			// pointer again from GetIntPtr.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class ScriptObjectHandle : System.IDisposable
{
	/// <summary>
	/// McScriptObject.GetImpObj reads this field once and copies it into its own cache.
	/// </summary>
	public unsafe IMcScriptObject* ScriptObjectPointer;

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			return;
		}
		ReleasePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	private void FinalizePointer()
	{
		ReleasePointer();
	}

	public unsafe static implicit operator IMcScriptObject*(ScriptObjectHandle n)
	{
		return n.ScriptObjectPointer;
	}
}
namespace Pelvira.Objects
{
	/// <summary>
	/// Carries no message or data of its own; the parameterless constructor is its only
	/// constructor.
	/// </summary>
	public class PendingOperationException : Exception
	{
		public PendingOperationException()
		{
		}
	}

	public partial class McEntityExtension : McObject, ISerializable, IMcStreamSerializable
	{
		/// <summary>
		/// Created by initProps and dropped by resetProps; initProps builds a new one only while
		/// this is null.
		/// </summary>
		internal McPropertySource m__pExtProps = null;

		internal McProperties m__objectProps = null;

		/// <summary>
		/// Returns true unconditionally, so every instance takes the stream-serialization path.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool SupportMcStreamSerialization()
		{
			return true;
		}

		/// <summary>
		/// The try/finally makes sure base.Dispose runs with the matching flag even if resetting
		/// the properties throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					OnDispose();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			try
			{
				OnFinalize();
			}
			finally
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Drops only the managed references; no native memory is freed at this step.
		/// </summary>
		private void OnDispose()
		{
			resetProps();
		}

		private void OnFinalize()
		{
			resetProps();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Bind(McEntity pNetEntBindTo)
		{
			// Passes GUID_NULL as the extension class type, where the other overload takes one
			// from the caller.
			return bind(pNetEntBindTo, Module1.GUID_NULL);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Bind(McEntity pNetEntBindTo, System.Guid extClassTypeID)
		{
			// Converts the managed Guid to the native _GUID form before binding.
			_GUID val = Module1.wqi(extClassTypeID);
			GC.KeepAlive(this);
			return bind(pNetEntBindTo, val);
		}

		/// <summary>
		/// Returns null when ObjectProperties is null; otherwise the property collection's lookup
		/// decides what an unknown name yields.
		/// </summary>
		public McProperty GetProperty(string Name)
		{
			McProperties objectProperties = ObjectProperties;
			if (objectProperties == null)
			{
				return null;
			}
			return objectProperties.GetProperty(Name);
		}

		/// <summary>
		/// Every read calls GetProperties again; the value is not stored in m__objectProps here.
		/// </summary>
		public virtual McProperties ObjectProperties => GetProperties(McProperties.PropertyType.Object);

		internal void resetProps()
		{
			m__objectProps = null;
			m__pExtProps = null;
		}

		/// <summary>
		/// Runs only while m__pExtProps is null. It allocates 80 bytes with acjg, builds the native
		/// properties from the entity with xdb, and wraps the result in an McPropertySource.
		/// </summary>
		internal unsafe void initProps(IMcEntity* pEntPropsFrom)
		{
			if (m__pExtProps == null)
			{
				McEntExtProps* memory = (McEntExtProps*)Module1.acjg(80uL);
				bool constructed = false;
				McEntExtProps* extProps;
				try
				{
					if (memory != null)
					{
						// The third argument 1 is passed through to xdb as given.
						extProps = Module1.xdb(memory, pEntPropsFrom, 1);
						constructed = true;
					}
					else
					{
						// If the allocation returned null, construction is skipped and a
						// McPropertySource is still created around a null pointer.
						extProps = null;
						constructed = true;
					}
				}
				finally
				{
					if (!constructed)
					{
						// Frees the raw allocation only when xdb threw before constructed was set.
						Module1.acku(memory);
					}
				}
				m__pExtProps = new McPropertySource((IMcPropertySource*)(void*)extProps);
				GC.KeepAlive(this);
			}
		}
	}

	/// <summary>
	/// VariableValue is the only member a handler can change; name and qualifier are fixed at
	/// construction.
	/// </summary>
	public class ParserVariableFoundEventArgs : EventArgs
	{
		private string m_variableName;

		private object m_variableValue;

		private string m_variableQualifier;

		public ParserVariableFoundEventArgs(string variableName, object variableValue, string variableQualifier)
		{
			m_variableName = variableName;
			m_variableValue = variableValue;
			m_variableQualifier = variableQualifier;
		}

		public string VariableName => m_variableName;

		public object VariableValue
		{
			get
			{
				return m_variableValue;
			}
			set
			{
				m_variableValue = value;
			}
		}

		public string VariableQualifier => m_variableQualifier;
	}

	/// <summary>
	/// The value starts as null so a handler can supply one; McParserCalculator copies a handler's
	/// value back to the parser's own arguments.
	/// </summary>
	public class ParserVariableNotFoundEventArgs : EventArgs
	{
		private string m_variableName;

		private object m_variableValue;

		/// <summary>
		/// Character offset supplied by the parser; McParserCalculator shifts it before re-raising.
		/// </summary>
		private int m_iPosition;

		public ParserVariableNotFoundEventArgs(string variableName, int position)
		{
			m_variableName = variableName;
			m_variableValue = null;
			m_iPosition = position;
		}

		public string VariableName => m_variableName;

		public object VariableValue
		{
			get
			{
				return m_variableValue;
			}
			set
			{
				m_variableValue = value;
			}
		}

		public int Position => m_iPosition;
	}

	public class ParserVariableAssignEventArgs : EventArgs
	{
		private string m_variableName;

		private object m_variableValue;

		public ParserVariableAssignEventArgs(string variableName, object variableValue)
		{
			m_variableName = variableName;
			m_variableValue = variableValue;
		}

		public string VariableName => m_variableName;

		public object VariableValue
		{
			get
			{
				return m_variableValue;
			}
			set
			{
				m_variableValue = value;
			}
		}
	}

	/// <summary>
	/// Read-only: message and position are fixed at construction.
	/// </summary>
	public class ParserSyntaxErrorEventArgs : EventArgs
	{
		private string m_errorMessage;

		private int m_iPosition;

		public ParserSyntaxErrorEventArgs(string errorMessage, int position)
		{
			m_errorMessage = errorMessage;
			m_iPosition = position;
		}

		public string ErrorMessage => m_errorMessage;

		public int Position => m_iPosition;
	}

	/// <summary>
	/// Calculatable starts false and Result starts null, so a handler that does nothing leaves the
	/// function marked as not calculated.
	/// </summary>
	public class ParserCalcCustomFunctionEventArgs : EventArgs
	{
		private string m_functionName;

		private ExValueCollection m_args;

		private McObjectId m_idObj;

		private bool m_bCalculatable;

		private ExValue m_result;

		public ParserCalcCustomFunctionEventArgs(string FunctionName, ExValueCollection Args, McObjectId IdObj)
		{
			m_functionName = FunctionName;
			m_args = Args;
			m_idObj = IdObj;
			m_bCalculatable = false;
		}

		public string FunctionName => m_functionName;

		public ExValueCollection Args => m_args;

		public McObjectId ObjectID => m_idObj;

		public bool Calculatable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bCalculatable;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bCalculatable = value;
			}
		}

		public ExValue Result
		{
			get
			{
				return m_result;
			}
			set
			{
				m_result = value;
			}
		}
	}

	public partial class McParser : IDisposable
	{
		/// <summary>
		/// Native provider pointer; both dispose paths reach ReleaseProvider.
		/// </summary>
		private unsafe ParserProvider* m_pParserProvider;

		/// <summary>
		/// These subscriber lists are internal fields, so code elsewhere in the assembly can invoke
		/// them directly instead of going through the events.
		/// </summary>
		internal EventHandler<ParserVariableFoundEventArgs> m_pVariableFoundDelegate;

		internal EventHandler<ParserVariableNotFoundEventArgs> m_pVariableNotFoundDelegate;

		internal EventHandler<ParserVariableAssignEventArgs> m_pVariableAssignDelegate;

		internal EventHandler<ParserSyntaxErrorEventArgs> m_pSyntaxErrorDelegate;

		internal EventHandler<ParserCalcCustomFunctionEventArgs> m_pCalcCustomFuncDelegate;

		/// <summary>
		/// The disposing path goes through DestroyParser, which also just calls ReleaseProvider, so
		/// both paths end in the same release.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DestroyParser();
				return;
			}
			ReleaseProvider();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void DestroyParser()
		{
			ReleaseProvider();
		}

		public event EventHandler<ParserVariableFoundEventArgs> VariableFound
		{
			add
			{
				// Delegate.Combine appends to the invocation list; Delegate.Remove at the matching
				// remove accessor leaves the list unchanged when the handler was never added.
				m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)global::System.Delegate.Combine(m_pVariableFoundDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)global::System.Delegate.Remove(m_pVariableFoundDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserVariableNotFoundEventArgs> VariableNotFound
		{
			add
			{
				m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)global::System.Delegate.Combine(m_pVariableNotFoundDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)global::System.Delegate.Remove(m_pVariableNotFoundDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserVariableAssignEventArgs> VariableAssign
		{
			add
			{
				m_pVariableAssignDelegate = (EventHandler<ParserVariableAssignEventArgs>)global::System.Delegate.Combine(m_pVariableAssignDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pVariableAssignDelegate = (EventHandler<ParserVariableAssignEventArgs>)global::System.Delegate.Remove(m_pVariableAssignDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserSyntaxErrorEventArgs> SyntaxError
		{
			add
			{
				m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)global::System.Delegate.Combine(m_pSyntaxErrorDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)global::System.Delegate.Remove(m_pSyntaxErrorDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserCalcCustomFunctionEventArgs> CalcCustomFunction
		{
			add
			{
				m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)global::System.Delegate.Combine(m_pCalcCustomFuncDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)global::System.Delegate.Remove(m_pCalcCustomFuncDelegate, (global::System.Delegate)(object)value);
			}
		}

		/// <summary>
		/// Accepts only a value whose runtime type is exactly string. A missing variable or a
		/// variable holding 5.0 gives false and string.Empty.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetStringVariableValue(string variableName, out string value)
		{
			object variableValue = GetVariableValue(variableName);
			if (variableValue != null)
			{
				Type typeFromHandle = typeof(string);
				if (variableValue.GetType() == typeFromHandle)
				{
					value = (string)variableValue;
					return true;
				}
			}
			value = string.Empty;
			return false;
		}
	}

	public class McParserCalculator : IDisposable
	{
		/// <summary>
		/// Created lazily by Parser and disposed then nulled by DestroyCalculator; after that, the
		/// next use creates a fresh parser.
		/// </summary>
		private McParser m_parser;

		/// <summary>
		/// These are the calculator's own subscribers, kept apart from the parser's; the parser
		/// only calls the OnParser_ handlers, which then forward to these.
		/// </summary>
		private EventHandler<ParserVariableFoundEventArgs> m_pVariableFoundDelegate;

		private EventHandler<ParserVariableNotFoundEventArgs> m_pVariableNotFoundDelegate;

		private EventHandler<ParserSyntaxErrorEventArgs> m_pSyntaxErrorDelegate;

		private EventHandler<ParserCalcCustomFunctionEventArgs> m_pCalcCustomFuncDelegate;

		public McParserCalculator()
		{
		}

		/// <summary>
		/// Only the disposing path disposes m_parser; the other path calls ReleaseCalculator, which
		/// is empty, and leaves m_parser alone.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DestroyCalculator();
				return;
			}
			ReleaseCalculator();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public event EventHandler<ParserVariableFoundEventArgs> VariableFound
		{
			add
			{
				m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)global::System.Delegate.Combine(m_pVariableFoundDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pVariableFoundDelegate = (EventHandler<ParserVariableFoundEventArgs>)global::System.Delegate.Remove(m_pVariableFoundDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserVariableNotFoundEventArgs> VariableNotFound
		{
			add
			{
				m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)global::System.Delegate.Combine(m_pVariableNotFoundDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pVariableNotFoundDelegate = (EventHandler<ParserVariableNotFoundEventArgs>)global::System.Delegate.Remove(m_pVariableNotFoundDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserSyntaxErrorEventArgs> SyntaxError
		{
			add
			{
				m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)global::System.Delegate.Combine(m_pSyntaxErrorDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pSyntaxErrorDelegate = (EventHandler<ParserSyntaxErrorEventArgs>)global::System.Delegate.Remove(m_pSyntaxErrorDelegate, (global::System.Delegate)(object)value);
			}
		}

		public event EventHandler<ParserCalcCustomFunctionEventArgs> CalcCustomFunction
		{
			add
			{
				m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)global::System.Delegate.Combine(m_pCalcCustomFuncDelegate, (global::System.Delegate)(object)value);
			}
			remove
			{
				m_pCalcCustomFuncDelegate = (EventHandler<ParserCalcCustomFunctionEventArgs>)global::System.Delegate.Remove(m_pCalcCustomFuncDelegate, (global::System.Delegate)(object)value);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Calculate(string expression, out double result)
		{
			// result stays 0.0 on an early return or when ExecuteScript fails; if only the
			// read-back fails, result is whatever GetRealVariableValue wrote.
			result = 0.0;
			// Strings.Len returns 0 for null as well as for "", so both return false.
			if (Strings.Len((object)expression) == 0)
			{
				return false;
			}
			string text = "expressionresult";
			// For example, "2*pi" becomes the script "expressionresult = 2*pi", and the value read
			// back is about 6.2832.
			string name = text + " = " + expression;
			McParser parser = Parser;
			// pi and e are reassigned before every run, overwriting any values a caller set under
			// those names through SetVariableValue.
			parser.SetVariableValue("pi", 3.141592653589793);
			parser.SetVariableValue("e", 2.718281828459045);
			if (parser.ExecuteScript(name) && parser.GetRealVariableValue(text, out result))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Disposes the parser before ReleaseCalculator and nulls the field, so a second call skips
		/// the parser.
		/// </summary>
		private void DestroyCalculator()
		{
			McParser parser = m_parser;
			if (parser != null)
			{
				parser.Dispose();
				m_parser = null;
			}
			ReleaseCalculator();
		}

		private void ReleaseCalculator()
		{
		}

		/// <summary>
		/// Like the other forwarders below, this creates the parser on first use; variables set
		/// through it persist across Calculate calls because the same parser is reused.
		/// </summary>
		public object GetVariableValue(string variableName)
		{
			return Parser.GetVariableValue(variableName);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetPointVariableValue(string variableName, out Pelvira.Geometry.Point3d value)
		{
			return Parser.GetPointVariableValue(variableName, out value);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetRealVariableValue(string variableName, out double value)
		{
			return Parser.GetRealVariableValue(variableName, out value);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetStringVariableValue(string variableName, out string value)
		{
			return Parser.GetStringVariableValue(variableName, out value);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetVectorVariableValue(string variableName, out Pelvira.Geometry.Vector3d value)
		{
			return Parser.GetVectorVariableValue(variableName, out value);
		}

		public void SetVariableValue(string variableName, object value)
		{
			Parser.SetVariableValue(variableName, value);
		}

		/// <summary>
		/// Created on first use and hooked to the parser's events, so calculator subscribers can be
		/// attached before any parser exists.
		/// </summary>
		private McParser Parser
		{
			get
			{
				// This block runs once per parser, so each OnParser_ handler is subscribed exactly
				// once until DestroyCalculator drops the parser.
				if (m_parser == null)
				{
					McParser obj = new McParser();
					m_parser = obj;
					obj.VariableFound += new EventHandler<ParserVariableFoundEventArgs>(OnParser_VariableFound);
					m_parser.VariableNotFound += new EventHandler<ParserVariableNotFoundEventArgs>(OnParser_VariableNotFound);
					m_parser.SyntaxError += new EventHandler<ParserSyntaxErrorEventArgs>(OnParser_SyntaxError);
					m_parser.CalcCustomFunction += new EventHandler<ParserCalcCustomFunctionEventArgs>(OnParser_CalcCustomFunction);
				}
				return m_parser;
			}
		}

		private void OnParser_VariableFound(object sender, ParserVariableFoundEventArgs e)
		{
			EventHandler<ParserVariableFoundEventArgs> pVariableFoundDelegate = m_pVariableFoundDelegate;
			if (pVariableFoundDelegate != null)
			{
				// The calculator is passed as sender, and the same args object is forwarded, so
				// changes made by subscribers reach the parser.
				pVariableFoundDelegate(this, e);
			}
		}

		private void OnParser_CalcCustomFunction(object sender, ParserCalcCustomFunctionEventArgs e)
		{
			EventHandler<ParserCalcCustomFunctionEventArgs> pCalcCustomFuncDelegate = m_pCalcCustomFuncDelegate;
			if (pCalcCustomFuncDelegate != null)
			{
				pCalcCustomFuncDelegate(this, e);
			}
		}

		private void OnParser_VariableNotFound(object sender, ParserVariableNotFoundEventArgs e)
		{
			if (m_pVariableNotFoundDelegate != null)
			{
				// Shifts the position by the 19-character "expressionresult = " prefix: a parser
				// position of 25 becomes 6 in the caller's expression.
				ParserVariableNotFoundEventArgs parserVariableNotFoundEventArgs = new ParserVariableNotFoundEventArgs(e.VariableName, e.Position - Strings.Len((object)"expressionresult = "));
				m_pVariableNotFoundDelegate(this, parserVariableNotFoundEventArgs);
				// Copies the subscriber's substituted value back into the parser's args; without
				// subscribers nothing is copied and the value stays null.
				e.VariableValue = parserVariableNotFoundEventArgs.VariableValue;
			}
		}

		private void OnParser_SyntaxError(object sender, ParserSyntaxErrorEventArgs e)
		{
			if (m_pSyntaxErrorDelegate != null)
			{
				// Same 19-character rebasing as above; nothing is copied back because these args
				// are read-only.
				ParserSyntaxErrorEventArgs e2 = new ParserSyntaxErrorEventArgs(e.ErrorMessage, e.Position - Strings.Len((object)"expressionresult = "));
				m_pSyntaxErrorDelegate(this, e2);
			}
		}
	}
}
namespace Pelvira.Mc3D
{
	public partial class HistoryItem : McEntity
	{
		/// <summary>
		/// Each class in this hierarchy declares its own m_pClass, which hides the base class's
		/// field of the same name.
		/// </summary>
		[NonSerialized]
		internal unsafe IMc3dHistoryItem* m_pClass;

		/// <summary>
		/// Same lazy fetch-and-cache as McScriptObject.GetImpObj, through a temporary
		/// HistoryItemHandle.
		/// </summary>
		internal unsafe IMc3dHistoryItem* GetImpObj()
		{
			HistoryItemHandle obj = null;
			if (m_pClass == null)
			{
				HistoryItemHandle handle = new HistoryItemHandle((IUnknown*)(void*)GetIntPtr());
				bool pointerTaken = false;
				try
				{
					obj = handle;
					m_pClass = (IMc3dHistoryItem*)(void*)handle.HistoryItemPointer;
					pointerTaken = true;
				}
				finally
				{
					if (!pointerTaken)
					{
						((System.IDisposable)obj)?.Dispose();
					}
				}
				((System.IDisposable)handle)?.Dispose();
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			// Each level clears its own cache and then calls its base, so a reset on a WorkPoint
			// clears the WorkPoint, CoordSysObject and HistoryItem caches in turn.
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Suppress()
		{
			// Passes true to the overload; Unsuppress below does the same.
			return Suppress(true);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Unsuppress()
		{
			return Unsuppress(true);
		}

		public McObjectId OrderObjBefore
		{
			get
			{
				return GetOrderObjBefore();
			}
			set
			{
				// The setter always passes false as the second argument; callers who need the
				// other value must call SetOrderObjBefore directly.
				SetOrderObjBefore(value, false);
			}
		}

		public virtual McObjectId OrderAsmObjBefore
		{
			get
			{
				return GetOrderAsmObjBefore();
			}
			set
			{
				SetOrderAsmObjBefore(value, false);
			}
		}

		public virtual global::System.Collections.Generic.List<McObjectId> GetDependsOn()
		{
			// Fixed arguments (true, false) are passed to the two-argument overload.
			return GetDependsOn(true, false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool CanAcceptTransform()
		{
			return CanAcceptTransform(false);
		}

		/// <summary>
		/// The Severity property below ranks Error above Warning above Ok.
		/// </summary>
		public enum ErrorSeverity
		{
			Ok,
			Warning,
			Error
		}

		[Flags]
		public enum HealingActionType
		{
			/// <summary>
			/// Powers of two so actions combine in ApplicableActions; for example, Delete |
			/// Redefine is 5.
			/// </summary>
			Nothing = 0,
			Delete = 1,
			Edit = 2,
			Redefine = 4
			, HAT_COMMON = Delete | Edit // 012's: the common actions, delete or edit the item
		}

		public struct HealingAction
		{
			public HealingActionType ApplicableActions;

			public McObjectId TargetObjectId;
		}

		public partial class StatusInfoData
		{
			public partial class InfoRecord
			{
				public string Description;

				public ErrorSeverity Severity;

				public global::System.Collections.Generic.List<HealingAction> HealingActions;

				/// <summary>
				/// The shorter constructors leave HealingActions null rather than empty, so readers
				/// must handle a null list.
				/// </summary>
				public InfoRecord(ErrorSeverity Severity, string Description, global::System.Collections.Generic.List<HealingAction> HealingActions)
				{
					this.Severity = Severity;
					this.Description = Description;
					this.HealingActions = HealingActions;
				}

				public InfoRecord(ErrorSeverity Severity, string Description)
				{
					this.Severity = Severity;
					this.Description = Description;
					HealingActions = null;
				}

				public InfoRecord(ErrorSeverity Severity)
				{
					this.Severity = Severity;
					Description = null;
					HealingActions = null;
				}

				public InfoRecord()
				{
					Severity = ErrorSeverity.Ok;
					Description = null;
					HealingActions = null;
				}
			}

			/// <summary>
			/// Null means no data: NumRecords reports 0 and Severity reports Ok for it.
			/// </summary>
			public global::System.Collections.Generic.List<InfoRecord> Records;

			public StatusInfoData()
			{
				Records = null;
			}

			internal unsafe StatusInfoData(Mc3dHistItemErroInfo* nativeInfo)
			{
				Records = null;
				setFromNativeInfo(nativeInfo);
			}

			/// <summary>
			/// Replaces Records with a new list sized from aejb and fills it with records 0 to
			/// count-1 built from the native info; a count of 0 or less gives an empty list.
			/// </summary>
			internal unsafe void setFromNativeInfo(Mc3dHistItemErroInfo* nativeInfo)
			{
				int recordCount = Module1.aejb(nativeInfo);
				Records = new global::System.Collections.Generic.List<InfoRecord>(recordCount);
				int index = 0;
				if (0 < recordCount)
				{
					do
					{
						InfoRecord item = new InfoRecord(nativeInfo, index);
						Records.Add(item);
						index++;
					}
					while (index < recordCount);
				}
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Sets Records to null rather than emptying it, which reads the same as an empty list
			/// through NumRecords and Severity.
			/// </summary>
			public void Clear()
			{
				Records = null;
			}

			public int NumRecords
			{
				get
				{
					global::System.Collections.Generic.List<InfoRecord> records = Records;
					if (records == null)
					{
						return 0;
					}
					return records.Count;
				}
			}

			public bool IsOk
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					// Each of these flags calls Severity, which rescans every record on each read.
					return (byte)((Severity == ErrorSeverity.Ok) ? 1u : 0u) != 0;
				}
			}

			public bool IsError
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return (byte)((Severity == ErrorSeverity.Error) ? 1u : 0u) != 0;
				}
			}

			public bool IsWarning
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return (byte)((Severity == ErrorSeverity.Warning) ? 1u : 0u) != 0;
				}
			}

			/// <summary>
			/// Returns at the first Error; otherwise Warning if any record had one. For example,
			/// [Warning, Ok, Error] gives Error at index 2, [Ok, Warning] gives Warning, and an
			/// empty list gives Ok.
			/// </summary>
			public ErrorSeverity Severity
			{
				get
				{
					global::System.Collections.Generic.List<InfoRecord> records = Records;
					if (records == null)
					{
						return ErrorSeverity.Ok;
					}
					bool hasWarning = false;
					for (int index = 0; index < records.Count; index++)
					{
						if (records[index].Severity == ErrorSeverity.Error)
						{
							return ErrorSeverity.Error;
						}
						if (records[index].Severity == ErrorSeverity.Warning)
						{
							hasWarning = true;
						}
					}
					if (hasWarning)
					{
						return ErrorSeverity.Warning;
					}
					return ErrorSeverity.Ok;
				}
			}
		}
	}
}
internal partial class HistoryItemHandle : System.IDisposable
{
	/// <summary>
	/// HistoryItem.GetImpObj reads this field once and caches the pointer.
	/// </summary>
	public unsafe IMc3dHistoryItem* HistoryItemPointer;

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			return;
		}
		ReleasePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	private void FinalizePointer()
	{
		ReleasePointer();
	}

	public unsafe static implicit operator IMc3dHistoryItem*(HistoryItemHandle n)
	{
		return n.HistoryItemPointer;
	}
}
namespace Pelvira.Mc3D
{
	public partial class CoordSysObject : HistoryItem, IMc3dConstraintApplicable
	{
		[NonSerialized]
		internal unsafe IMc3dCoordSysObject* m_pClass;

		/// <summary>
		/// Same lazy caching as HistoryItem.GetImpObj, through a temporary CoordSysHandle.
		/// </summary>
		internal unsafe IMc3dCoordSysObject* GetImpObj()
		{
			CoordSysHandle obj = null;
			if (m_pClass == null)
			{
				CoordSysHandle handle = new CoordSysHandle((IUnknown*)(void*)GetIntPtr());
				bool pointerTaken = false;
				try
				{
					obj = handle;
					m_pClass = (IMc3dCoordSysObject*)(void*)handle.CoordSysPointer;
					pointerTaken = true;
				}
				finally
				{
					if (!pointerTaken)
					{
						((System.IDisposable)obj)?.Dispose();
					}
				}
				((System.IDisposable)handle)?.Dispose();
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}

		/// <summary>
		/// Never returns null; when GetDefinitionParams returns null, a new empty list is made on
		/// each read, and additions to it are not stored anywhere.
		/// </summary>
		public global::System.Collections.Generic.List<Pelvira.DatabaseServices.McGeomParam> DefinitionParams
		{
			get
			{
				global::System.Collections.Generic.List<Pelvira.DatabaseServices.McGeomParam> definitionParams = GetDefinitionParams();
				if (definitionParams != null)
				{
					return definitionParams;
				}
				return new global::System.Collections.Generic.List<Pelvira.DatabaseServices.McGeomParam>();
			}
		}

		/// <summary>
		/// Same null-to-empty rule as DefinitionParams, with a new list on each read.
		/// </summary>
		public global::System.Collections.Generic.List<Mc3dConstraint> Attached3dConstraints
		{
			get
			{
				global::System.Collections.Generic.List<Mc3dConstraint> attached3dConstraints = GetAttached3dConstraints();
				if (attached3dConstraints != null)
				{
					return attached3dConstraints;
				}
				return new global::System.Collections.Generic.List<Mc3dConstraint>();
			}
		}
	}
}
internal partial class CoordSysHandle : System.IDisposable
{
	/// <summary>
	/// CoordSysObject.GetImpObj reads this field once and caches the pointer.
	/// </summary>
	public unsafe IMc3dCoordSysObject* CoordSysPointer;

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			return;
		}
		ReleasePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	private void FinalizePointer()
	{
		ReleasePointer();
	}

	public unsafe static implicit operator IMc3dCoordSysObject*(CoordSysHandle n)
	{
		return n.CoordSysPointer;
	}
}
namespace Pelvira.Mc3D
{
	public class WorkPoint : CoordSysObject
	{
		[NonSerialized]
		internal unsafe IMc3dWorkPoint* m_pClass;

		/// <summary>
		/// Same lazy caching as the base classes' GetImpObj, through a temporary WorkPointHandle.
		/// </summary>
		internal unsafe IMc3dWorkPoint* GetImpObj()
		{
			WorkPointHandle obj = null;
			if (m_pClass == null)
			{
				WorkPointHandle handle = new WorkPointHandle((IUnknown*)(void*)GetIntPtr());
				bool pointerTaken = false;
				try
				{
					obj = handle;
					m_pClass = (IMc3dWorkPoint*)(void*)handle.WorkPointPointer;
					pointerTaken = true;
				}
				finally
				{
					if (!pointerTaken)
					{
						((System.IDisposable)obj)?.Dispose();
					}
				}
				((System.IDisposable)handle)?.Dispose();
			}
			return m_pClass;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public unsafe override void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
		{
			m_pClass = null;
			base.mcs_reset(bCallFromDispose);
		}
	}
}
internal partial class WorkPointHandle : System.IDisposable
{
	/// <summary>
	/// WorkPoint.GetImpObj reads this field once and caches the pointer.
	/// </summary>
	public unsafe IMc3dWorkPoint* WorkPointPointer;

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleasePointer();
			return;
		}
		ReleasePointer();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	private void FinalizePointer()
	{
		ReleasePointer();
	}

	public unsafe static implicit operator IMc3dWorkPoint*(WorkPointHandle n)
	{
		return n.WorkPointPointer;
	}
}
