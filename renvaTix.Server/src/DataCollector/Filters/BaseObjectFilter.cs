/*
 * Enumerations for filter constraints: the operator, Equals only, and include or exclude.
 */
namespace renvaTix.Server.DataCollector.Filters
{
    // **
    //  Constraint operators
    // **
    public enum ConstraintOperations
    {
        Equals
    }

    // **
    //  ConstraintTypes
    // **
    public enum ConstraintTypes
    {
        Include
        , Exclude
    }
}
