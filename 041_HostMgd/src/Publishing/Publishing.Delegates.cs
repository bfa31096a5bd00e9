/*
 * Declares the publishing event delegates, each taking a sender and an event-args object. Several
 * share an argument type. AboutToEnd, AboutToMoveFile, CancelledOrFailed and EndPublish take
 * PublishEventArgs, the entity pair takes PublishEntityEventArgs and the sheet pair takes
 * PublishSheetEventArgs. One handler method can therefore be attached to each of these events. A
 * delegate instance of one type still cannot be assigned to another delegate type.
 */
namespace HostMgd.Publishing;


public delegate void AboutToBeginBackgroundPublishingEventHandler(object sender, AboutToBeginBackgroundPublishingEventArgs e);
public delegate void AboutToBeginPublishingEventHandler(object sender, AboutToBeginPublishingEventArgs e);
public delegate void AboutToEndPublishingEventHandler(object sender, PublishEventArgs e);
public delegate void AboutToMoveFileEventHandler(object sender, PublishEventArgs e);
public delegate void BeginAggregationEventHandler(object sender, BeginAggregationEventArgs e);
public delegate void BeginEntityEventHandler(object sender, PublishEntityEventArgs e);
public delegate void BeginPublishingSheetEventHandler(object sender, BeginPublishingSheetEventArgs e);
public delegate void BeginSheetEventHandler(object sender, PublishSheetEventArgs e);
public delegate void CancelledOrFailedPublishingEventHandler(object sender, PublishEventArgs e);
public delegate void EndEntityEventHandler(object sender, PublishEntityEventArgs e);
public delegate void EndPublishEventHandler(object sender, PublishEventArgs e);
public delegate void EndSheetEventHandler(object sender, PublishSheetEventArgs e);
public delegate void InitPublishOptionsDialogEventHandler(object sender, PublishUIEventArgs e);
