namespace JALNERO.Core.Data.DFScript
{
    /// <summary>A script item whose condition or command fields are kept in parameter data.</summary>
    public interface IHasParameters
    {
        ParameterData getParameterData();
    }
}
