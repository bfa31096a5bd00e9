using System;
using Teigha.Geometry;

namespace HostMgd.EditorInput
{
	/// <summary>
	/// Jigs on the console host: nothing is drawn while dragging, so a drag is one sample - the
	/// jig's Sampler asks its prompt, which reads one answer from the host's input; an accepted
	/// answer updates the jig's entity.
	/// </summary>
	public abstract partial class Jig
	{
		internal PromptResult DoIt()
		{
			SamplerStatus sampled = Sampler(Prompts);
			PromptResult result = Prompts.Result ?? new PromptResult(PromptStatus.Error, "");
			if (sampled == SamplerStatus.Cancel)
				result.setStatus(PromptStatus.Cancel);
			else if (result.Status == PromptStatus.OK && this is EntityJig entityJig)
				entityJig.Update();
			return result;
		}
	}

	public sealed partial class JigPrompts
	{
		public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options)
		{
			return Acquire(options, 0.0, s => Runtime.Converter.StringToAngle(s, Runtime.AngularUnitFormat.Current),
				v => new PromptDoubleResult(PromptStatus.OK, "", (double)v));
		}

		public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options)
		{
			return Acquire(options, 0.0, s => Runtime.Converter.StringToDistance(s, Runtime.DistanceUnitFormat.Current),
				v => new PromptDoubleResult(PromptStatus.OK, "", (double)v));
		}

		public PromptPointResult AcquirePoint(JigPromptPointOptions options)
		{
			return Acquire(options, new Point3d(), s => Editor.TryParsePoint(s, options.BasePoint, out Point3d p) ? (object)p : throw new FormatException(),
				v => new PromptPointResult(PromptStatus.OK, "", (Point3d)v));
		}

		public PromptResult AcquireString(JigPromptStringOptions options)
		{
			return Acquire(options, "", s => s, v => new PromptResult(PromptStatus.OK, (string)v));
		}

		/// <summary>
		/// Reads one answer and turns it into the drag status the native jig would report: end of
		/// input cancels, a keyword gives its one-based index, an empty line takes the default value
		/// (or None when null input is accepted), anything else must parse as the value asked for.
		/// </summary>
		private T Acquire<T>(JigPromptOptions options, object empty, Func<string, object> parse, Func<object, T> make) where T : PromptResult
		{
			for (;;)
			{
				string answer = Editor.ReadAnswer(options);
				object value = null;
				HostEdJig.DragStatus status = HostEdJig.DragStatus.OK;
				if (answer == null)
					status = HostEdJig.DragStatus.Cancel;
				else if (answer.Length == 0 && options.UseDefaultValue)
					value = options.DefaultValueWorker;
				else if (answer.Length == 0)
				{
					status = HostEdJig.DragStatus.None;
					if ((options.UserInputControls & UserInputControls.NullResponseAccepted) == 0 && !options.HasDefaultKeyword)
						continue;
				}
				else
				{
					string keyword = Editor.MatchKeyword(options.Keywords, answer);
					for (int i = 0; keyword != null && i < options.Keywords.Count; i++)
						if (options.Keywords[i].GlobalName == keyword)
							status = (HostEdJig.DragStatus)(i + 1);
					if (keyword == null)
					{
						try
						{
							value = parse(answer);
						}
						catch (Exception)
						{
							Editor.Write("Неверный ввод.");
							continue;
						}
					}
				}
				T typed = make(value ?? empty);
				PromptResult result = typed;
				options.CalculateResult(status, ref result);
				m_dragStatus = status;
				m_result = typed;
				return typed;
			}
		}
	}
}
