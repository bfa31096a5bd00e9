/*
 * Holds check results as a plain object tree. A report owns a list of checks, each check owns a
 * list of entries, and each entry carries an output text, two object id lists and optional
 * geometry lists for display. The two collection properties have getters only, so callers fill
 * them by adding to the lists created with each object.
 */
using System.Collections.Generic;

namespace SeldaRia.C3DNetWrapper.CheckReport
{
	public class JsReport
	{
		public List<JsReportCheck> Checks
		{
			get
			{
				return m_checks;
			}
		}

		private List<JsReportCheck> m_checks = new List<JsReportCheck>();

		public JsReport()
		{
		}
	}

	public class JsReportCheck
	{
		public string SysName { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }

		public List<JsReportCheckEntry> Entries
		{
			get
			{
				return m_entries;
			}
		}

		private List<JsReportCheckEntry> m_entries = new List<JsReportCheckEntry>();

		public JsReportCheck(string sysName, string name, string type)
		{
			// Null arguments become empty strings, so the three texts start non-null, though the
			// setters can still assign null later.
			SysName = sysName ?? string.Empty;
			Name = name ?? string.Empty;
			Type = type ?? string.Empty;
		}
	}

	public class JsReportCheckEntry
	{
		public string Output { get; set; }
		public List<string> ObjectIdsLeft { get; set; }
		public List<string> ObjectIdsRight { get; set; }

		private List<double> m_faceIntersectionLines;
		public List<double> FaceIntersectionLines { get => m_faceIntersectionLines; set => m_faceIntersectionLines = value; }

		private List<List<List<double>>> m_surfaceTouchVertices;
		public List<List<List<double>>> SurfaceTouchVertices { get => m_surfaceTouchVertices; set => m_surfaceTouchVertices = value; }

		private List<List<double>> m_placementVisualization;
		public List<List<double>> PlacementVisualization { get => m_placementVisualization; set => m_placementVisualization = value; }


		/// <summary>
		/// Both id lists are kept as the same references the caller passed and may be null. The
		/// three geometry lists stay null until assigned.
		/// </summary>
		public JsReportCheckEntry(string output, List<string> objectIdsLeft, List<string> objectIdsRight)
		{
			Output = output;
			ObjectIdsLeft = objectIdsLeft;
			ObjectIdsRight = objectIdsRight;
		}
	}
}
