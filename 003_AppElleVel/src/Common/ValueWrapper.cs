namespace App_ElleVel.Common
{
    /// <summary>
    /// A box around a value, so an async method or a pushed page can hand a result back to the
    /// caller that holds the same box.
    /// </summary>
    public class ValueWrapper<T>
    {
        public T Value { get; set; }

        public static explicit operator T(ValueWrapper<T> wrapper) => wrapper.Value;
    }
}
