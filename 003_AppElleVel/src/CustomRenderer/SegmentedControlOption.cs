namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// One segment of a SegmentedControl.
    /// </summary>
    public class SegmentedControlOption
    {
        public string Text { get; set; }
    }
}
