/*
 * Menu destinations; as an enum its default value is the first member, Dashboard.
 */
namespace Jalrebex.Selmenex.Model
{
    public enum MenuType
    {
        Dashboard,
        LifeSavingRules,
        Eeeee,
        CloseCall,
        LoneWorker,
        DustAssessment,
        About,
        Settings,
        Divisions
    }
}
