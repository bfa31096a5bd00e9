/*
 * Gives each specification command an explicit integer code from 0 to 15.
 */
namespace McSpec
{
    /// <summary>
	/// Команды спецификации
	/// </summary>
	public enum eSpecCommand
	{
		/// <summary>
		/// An unset field or default(eSpecCommand) is zero, so it reads as no command.
		/// </summary>
		eNoCommand = 0,
		eCmd_Create = 1,
		eCmdEditSpec = 2,
		eCmdCreateFormat = 3,
		eCmdBindFormat = 4,
		eCmdUnbindFormat = 5,
		eCmd_Delete = 6,
		eCmd_EditImplementation = 7,
		eCmd_CreatePosition = 8,
		eCmd_SetActive = 9,
		eCmd_SetSpecData = 10,
		eCmd_Paste = 11,
		eCmd_SetAssemblyUnitData = 12,
		eCmd_Create_EmptyHeadAU = 13,
		eCmd_SetDetailData = 14,
		eCmd_EditLeader = 15
	};
}
