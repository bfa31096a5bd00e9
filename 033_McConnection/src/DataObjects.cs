/*
 * Enumerations for tree view modes, the kinds of network object query, and network change events.
 */
namespace McConnection
{
 public enum SwitchTreeStates 
 {
     Empty,
     
     Projects, 
 
     NetWorks,
 }
 public enum QueryNetObjects
 {
     AllConnectors,
     AllEquipment,
     AllTraces,
     Geometry,
     Segment,
 }

 public enum NetEvents
 {
    ObjectAdded,

    ObjectRemoved,

    ObjectNetDataChanged,

    ObjectNetGeomChanged,
 }
}
