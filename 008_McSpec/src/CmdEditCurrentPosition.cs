/*
 * Button command that opens the leader editor for the current position, falling back to the first
 * list entry when no position is selected.
 */
using Pelvira;
using Pelvira.Wpf.Media;
using McSpec.Resources;

namespace McSpec
{
	public class CmdEditCurrentPosition : CmdNavigateViaPositions
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public CmdEditCurrentPosition()
		{
			Name = Strings.EditPosition;
			Image = McImageService.GetCommonImage(235);						//	изображение кнопки
			DisabledImage = McImageService.GetCommonGrayedOutImage(235);		//	серое изображение кнопки
		}
		/// <summary>
		/// Выполнение команды
		/// </summary>
		/// <param name="parameter"></param>
		public override void Execute(object parameter)
		{
			if(m_sliList != null)
			{
				// With no current position, the first entry's leader becomes current and stays in
				// m_curID for later calls; an empty list leaves it null and nothing runs.
				if(m_curID.IsNull && m_sliList.Count > 0)
				{
					m_curID = m_sliList[0].idLeader;
				}

				if(!m_curID.IsNull)
				{
					SpecRoot.ExecuteCommand(eSpecCommand.eCmd_EditLeader, m_curID);
				}
			}
		}
	}
}
