namespace TinyFrameWork
{
    /// <summary>
    /// Which time field the time picker fills (ContextTimePicker.timeType): the start and end of a
    /// guard period take a full date, the daily begin and stop take hours and minutes.
    /// </summary>
    public enum TimeType
    {
        StartTime = 0,
        EndTime = 1,
        BeginTime = 2,
        StopTime = 3,
    }
}
