namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Recebe o valor devolvido por um método assíncrono.
    /// </summary>
    public class Result<T>
    {
        public T Value { get; set; }

        public Result()
        {
        }

        public Result(T Value)
        {
            this.Value = Value;
        }

        public static implicit operator T(Result<T> Result)
        {
            return Result.Value;
        }
    }
}
