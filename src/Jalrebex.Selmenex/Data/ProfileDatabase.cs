namespace Jalrebex.Selmenex.Data
{
    /// <summary>
    /// The profile is kept through ProfileStorage; nothing reads this.
    /// </summary>
    public class ProfileDatabase
    {
    }
}
