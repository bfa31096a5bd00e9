/*
 * Command that opens leader editing for the current position in m_sliList, falling back to the
 * first entry when no position is current.
 */
namespace McSpec;

using Pelvira.Wpf.Media;

/// <summary>
/// Class for defining command to redact position object
/// </summary>
public class CmdEditCurrentPosition : CmdNavigateViaPositions
{
    /// <summary>
    /// ctor
    /// </summary>
    public CmdEditCurrentPosition()
    {
        this.Name = Resources.Strings.EditPosition;
        this.Image = McImageService.GetCommonImage(235);
        this.DisabledImage = McImageService.GetCommonGrayedOutImage(235);
    }

    /// <inheritdoc/>
    public override void Execute(object? parameter)
    {
        if (m_sliList == null) return;

        // With no current ID, the first entry's idLeader is stored in m_curID, so later runs reuse
        // it. An empty list leaves it null.
        if (m_curID.IsNull && m_sliList.Count > 0)
        {
            m_curID = m_sliList[0].idLeader;
        }

        // The ID is checked again because the fallback above may not have run.
        if (m_curID.IsNull == false)
        {
            SpecRoot.ExecuteCommand(eSpecCommand.eCmd_EditLeader, m_curID);
        }
    }
}
