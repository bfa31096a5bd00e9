/*
 * Runs a command that removes overlapping drawing objects. It collects a selection, then collects
 * options either from a modal dialog or from a command-line keyword loop. The options are kept in
 * one dictionary that RunCommand creates and stores in a field; every prompt method reads and
 * changes that same dictionary. Once the options are accepted, the selection and the dictionary go
 * to OverkillLoop.RunLoop. RunCommand must run first, because it assigns both the editor and the
 * dictionary that the other methods use.
 */
using System.Windows.Forms;
using Teigha.DatabaseServices;
using HostMgd.EditorInput;
using HostMgd.ApplicationServices;
using Application = HostMgd.ApplicationServices.Application;
using System.Collections.Generic;
using HostCsUtils.Properties;
namespace HostCSUtils
{
	class Overkill
	{
		/// <summary>
		/// Holds the option values under fixed string keys: "tolerance" holds a double and every
		/// other key holds a bool. The (bool) casts elsewhere depend on these types.
		/// </summary>
		private Dictionary<string, object> OverKillParam;
		Editor ed;

		//コマンドライン重複オプションの判定を作成
		public string CmdIgnoreParamString(bool bIgnoreParam)
		{
			// Turns a flag into the localized true or false label that is shown inside a keyword.
			if (bIgnoreParam)
			{
				return Resources.OverkillTrue.ToString();
			}
			else
			{
				return Resources.OverkillFalse.ToString();
			}
		}

		/// <summary>
		/// Applies one keyword choice and rebuilds the keyword list so each label shows the current
		/// value. For example, picking C while color is false sets it to true, and the rebuilt C
		/// keyword then carries the OverkillTrue text.
		/// </summary>
		public void CmdIgnoreParamsKeyWordSelection(PromptResult pStringRes, PromptStringOptions pStringOpts)
		{
			//選択されたキーワードに応じて判定
			if (pStringRes.StringResult.Contains("TL"))
			{
				// "TL" is tested before "T" and "L", and "LT", "LS" and "LW" before "L", because
				// the longer codes contain the shorter letters.
				CmdTolerance();
			}
			else if (pStringRes.StringResult.Contains("C"))
			{
				OverKillParam["color"] = !(bool)OverKillParam["color"];
			}
			else if (pStringRes.StringResult.Contains("LT"))
			{
				OverKillParam["linetype"] = !(bool)OverKillParam["linetype"];
			}
			else if (pStringRes.StringResult.Contains("LS"))
			{
				OverKillParam["linetypescale"] = !(bool)OverKillParam["linetypescale"];
			}
			else if (pStringRes.StringResult.Contains("LW"))
			{
				OverKillParam["lineweight"] = !(bool)OverKillParam["lineweight"];
			}
			else if (pStringRes.StringResult.Contains("L"))
			{
				OverKillParam["layer"] = !(bool)OverKillParam["layer"];
			}
			else if (pStringRes.StringResult.Contains("H"))
			{
				OverKillParam["heigth"] = !(bool)OverKillParam["heigth"];
			}
			else if (pStringRes.StringResult.Contains("T"))
			{
				OverKillParam["transparency"] = !(bool)OverKillParam["transparency"];
			}
			else if (pStringRes.StringResult.Contains("P"))
			{
				OverKillParam["printstyle"] = !(bool)OverKillParam["printstyle"];
			}

			//プロンプトオプションをクリア
			pStringOpts.Keywords.Clear();
			//再度文字入力画面のキーワード欄に新しく判定を追加
			pStringOpts.Keywords.Add(" C " + Resources.OverkillFormColor + ":" + CmdIgnoreParamString((bool)OverKillParam["color"]));
			// Keywords are added again in the same order as in CmdIgnoreParams, so the prompt
			// looks the same apart from the changed value.
			pStringOpts.Keywords.Add(" L " + Resources.OverkillFormLayer + ":" + CmdIgnoreParamString((bool)OverKillParam["layer"]));
			pStringOpts.Keywords.Add(" LT " + Resources.OverkillFormLineType + ":" + CmdIgnoreParamString((bool)OverKillParam["linetype"]));
			pStringOpts.Keywords.Add(" LS " + Resources.OverkillFormLineTypeScale + ":" + CmdIgnoreParamString((bool)OverKillParam["linetypescale"]));
			pStringOpts.Keywords.Add(" LW " + Resources.OverkillFormLineWeight + ":" + CmdIgnoreParamString((bool)OverKillParam["lineweight"]));
			pStringOpts.Keywords.Add(" H " + Resources.OverkillFormThickness + ":" + CmdIgnoreParamString((bool)OverKillParam["heigth"]));
			pStringOpts.Keywords.Add(" T " + Resources.OverkillFormTransparency + ":" + CmdIgnoreParamString((bool)OverKillParam["transparency"]));
			pStringOpts.Keywords.Add(" TL " + Resources.OverkillCMDTolerance + ":" + OverKillParam["tolerance"].ToString());
			pStringOpts.Keywords.Add(" P " + Resources.OverkillFormPlotstyle + ":" + CmdIgnoreParamString((bool)OverKillParam["printstyle"]));
		}

		/// <summary>
		/// Shows the keyword prompt repeatedly until the user finishes with Enter (OK) or Esc
		/// (Cancel). Each keyword pick changes one option and prompts again.
		/// </summary>
		public void CmdIgnoreParams()
		{
			PromptStringOptions pStringOpts = new PromptStringOptions("");

			//プロンプトメッセージ
			pStringOpts.Message = "\n" + Resources.OverkillCMDInputIgnore;
			//キーワードを表示する配置を記入
			pStringOpts.Keywords.Add(" C " + Resources.OverkillFormColor + ":" + CmdIgnoreParamString((bool)OverKillParam["color"]));
			pStringOpts.Keywords.Add(" L " + Resources.OverkillFormLayer + ":" + CmdIgnoreParamString((bool)OverKillParam["layer"]));
			pStringOpts.Keywords.Add(" LT " + Resources.OverkillFormLineType + ":" + CmdIgnoreParamString((bool)OverKillParam["linetype"]));
			pStringOpts.Keywords.Add(" LS " + Resources.OverkillFormLineTypeScale + ":" + CmdIgnoreParamString((bool)OverKillParam["linetypescale"]));
			pStringOpts.Keywords.Add(" LW " + Resources.OverkillFormLineWeight + ":" + CmdIgnoreParamString((bool)OverKillParam["lineweight"]));
			pStringOpts.Keywords.Add(" H " + Resources.OverkillFormThickness + ":" + CmdIgnoreParamString((bool)OverKillParam["heigth"]));
			pStringOpts.Keywords.Add(" T " + Resources.OverkillFormTransparency + ":" + CmdIgnoreParamString((bool)OverKillParam["transparency"]));
			pStringOpts.Keywords.Add(" TL " + Resources.OverkillCMDTolerance + ":" + OverKillParam["tolerance"].ToString());
			pStringOpts.Keywords.Add(" P " + Resources.OverkillFormPlotstyle + ":" + CmdIgnoreParamString((bool)OverKillParam["printstyle"]));
			PromptStatus ResCode;

			// The default is set again on every pass, before each prompt.
			do
			{
				//初期設定を色に設定
				pStringOpts.Keywords.Default = Resources.OverkillFormColor;
				//文字入力実行
				PromptResult pStringRes = ed.GetString(pStringOpts);
				//プロンプトの判定がキーワードに応じているとき
				if (pStringRes.Status == PromptStatus.Keyword)
				{
					// The same options object is passed in, so the rebuilt keywords appear on the
					// next GetString call.
					CmdIgnoreParamsKeyWordSelection(pStringRes, pStringOpts);
				}

				ResCode = pStringRes.Status;

				//プロンプトがEscかEnterならコマンド終了
			} while (ResCode != PromptStatus.Cancel && ResCode != PromptStatus.OK);
		}

		/// <summary>
		/// Asks for a tolerance that may be zero but not negative, and stores it as a double under
		/// "tolerance".
		/// </summary>
		public void CmdTolerance()
		{
			//実数入力オプションを設定
			PromptDoubleOptions pDblOpts = new PromptDoubleOptions("");

			//プロンプトメッセージを記載
			pDblOpts.Message = "\n" + Resources.OverkillCMDInputTolerance;

			//０や０未満を許可するかどうか
			pDblOpts.AllowZero = true;
			pDblOpts.AllowNegative = false;

			// Request for the user to input a double
			PromptDoubleResult pDblRes = ed.GetDouble(pDblOpts);
			OverKillParam["tolerance"] = double.Parse(pDblRes.Value.ToString());
		}

		/// <summary>
		/// The command-line path for options; all of the prompting happens in CmdIgnoreParams.
		/// </summary>
		public void CmdSelection()
		{
			PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("");

			CmdIgnoreParams();
		}

		/// <summary>
		/// isCommandLine chooses between the keyword prompts and the dialog.
		/// </summary>
		public void RunCommand(bool isCommandLine) {
			Database db = HostApplicationServices.WorkingDatabase;
			Document doc = Application.DocumentManager.MdiActiveDocument;
			ed = doc.Editor;
			// Starts with a tolerance of 0.0 and every flag off on each run, so no option carries
			// over from an earlier run.
			OverKillParam = ( new Dictionary<string, object>{
				{"tolerance", 0.0},
				{"color", false},
				{"layer", false},
				{"linetype", false},
				{"linetypescale", false},
				{"lineweight", false},
				{"heigth", false},
				{"transparency", false},
				{"printstyle", false}
			});
			//オブジェクトを選択
			// Request for objects to be selected in the drawing area
			PromptSelectionResult pSelRes = ed.SelectImplied();
			// Uses the objects that were already selected when the command started, and asks for a
			// selection only if there are none.
			if (pSelRes.Status != PromptStatus.OK)
			{
				pSelRes = ed.GetSelection();
			}

			// If the prompt was cancelled
			if (pSelRes.Status == PromptStatus.Cancel)
			{
				ed.WriteMessage(string.Format(Resources.OverkillParameterFillNotOK, new object[] {}));

				return;
			}

			// With an empty selection the method ends without prompting for options.
			if (pSelRes.Value.Count > 0)
			{
				if (!isCommandLine)
				{
					OverKillDialog dlg = new OverKillDialog(OverKillParam);

					//ダイアログの表示を判定
					if (Application.ShowModalDialog(dlg) != DialogResult.OK)
					{
						// If the dialog closes with anything other than OK, the method returns
						// before RunLoop, so nothing is processed.
						return;
					}
				}
				else
				{
					CmdSelection();
				}

				// The options, whether from the dialog or the prompts, are passed to RunLoop
				// together with the selection.
				OverkillLoop overkillLoop = new OverkillLoop();
				overkillLoop.RunLoop(OverKillParam, pSelRes);
			}
		}
	}
}
