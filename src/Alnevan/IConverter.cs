namespace Alnevan
{
    /// <summary>
    /// Turns a value of one version into the next; the converters chain these steps.
    /// </summary>
    public interface IConverter<TFrom, TTo>
    {
        TTo Convert(TFrom from);
    }
}
