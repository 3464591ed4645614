namespace FenviRen.Variables
{
    /// <summary>
    /// The random numeric variable base.
    /// </summary>
    public abstract class RandomNumericVariableBase : RandomVariableBase<double>
    {
    }
}
