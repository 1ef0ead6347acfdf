// Stand-in for the Selmenex backend (not part of this repository): the entry of `dotnet run`.
namespace SelmenexServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Build(args).Run();
        }
    }
}
