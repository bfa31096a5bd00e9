/*
 * Holds one entry of a check result. The output string and the left and right object id lists are
 * fixed by the constructor. Positivity, formula result, face intersection lines, surface touch
 * vertices and placement visualization are optional settable data. The id lists are kept as the
 * references passed in, so they may be null, and later edits by the caller show through here.
 * Every settable field starts null.
 */
using System.Collections.Generic;

namespace SeldaRia.ReportClasses
{
  public class JsReportCheckEntry
  {
    private string m_output;
    /// <summary>
    /// Three-state: null stays distinct from an explicit true or false.
    /// </summary>
    private bool? m_isOutputPositive;
    private string m_formulaResult;
    private List<string> m_objectIdsLeft;
    private List<string> m_objectIdsRight;
    /// <summary>
    /// A flat list of doubles; any grouping into points or lines is left to whoever fills it.
    /// </summary>
    private List<double> m_faceIntersectionLines;
    private List<List<List<double>>> m_surfaceTouchVertices;
    /// <summary>
    /// Same type as the ten-slot list returned by PlacementVisualizationHelper.GetCoordList.
    /// </summary>
    private List<List<double>> m_placementVisualization;


    public string Output
    {
      get
      {
        return m_output;
      }
    }

    public bool? IsOutputPositive
    {
      get
      {
        return m_isOutputPositive;
      }
      set
      {
        m_isOutputPositive = value;
      }
    }

    public string FormulaResult
    {
      get
      {
        return m_formulaResult;
      }
      set
      {
        m_formulaResult = value;
      }
    }

    public List<string> ObjectIdsLeft
    {
      get
      {
        return m_objectIdsLeft;
      }
    }

    public List<string> ObjectIdsRight
    {
      get
      {
        return m_objectIdsRight;
      }
    }

    public List<double> FaceIntersectionLines
    {
      get
      {
        return m_faceIntersectionLines;
      }
      set
      {
        m_faceIntersectionLines = value;
      }
    }

    public List<List<List<double>>> SurfaceTouchVertices
    {
      get
      {
        return m_surfaceTouchVertices;
      }
      set
      {
        m_surfaceTouchVertices = value;
      }
    }

    public List<List<double>> PlacementVisualization
    {
      get
      {
        return m_placementVisualization;
      }
      set
      {
        m_placementVisualization = value;
      }
    }

    public JsReportCheckEntry(string output, List<string> objectIdsLeft, List<string> objectIdsRight)
    {
      m_output = output;
      m_objectIdsLeft = objectIdsLeft;
      m_objectIdsRight = objectIdsRight;
    }
  }
}
