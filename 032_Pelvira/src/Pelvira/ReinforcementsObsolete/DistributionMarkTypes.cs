/*
 * Enumerates marking variants for a distribution line: None is 0, and the ten members after it are
 * numbered implicitly from 1 to 10 in declaration order.
 */
namespace Pelvira.ReinforcementsObsolete
{
    /// <summary>
    /// используетсяся для разметки линии раскладки
    /// NotePosition                           
    /// NotePositionAmount            
    /// NotePositionStep               
    /// NotePositionAmountStep         
    /// 
    /// NoteDiameterClass              
    /// NoteDiameterClassAmount        
    /// NoteDiameterClassStep          
    /// NoteDiameterClassAmountStep    
    /// NoteDiameterClassLength        
    /// NoteDiameterClassLengthStep    
    /// </summary>
    public enum DistributionMarkTypes
    {
#pragma warning disable CS1591
        None = 0,
        NotePosition,
        NotePositionAmount,
        NotePositionStep,
        NotePositionAmountStep,
        /// <summary>
        /// The NoteDiameterClass group starts at 5; adding a member above any line shifts every
        /// later value, so appending at the end is the only change that keeps the existing numbers.
        /// </summary>
        NoteDiameterClass,
        NoteDiameterClassAmount,
        NoteDiameterClassStep,
        NoteDiameterClassAmountStep,
        NoteDiameterClassLength,
        NoteDiameterClassLengthStep
#pragma warning restore CS1591
    }
}
