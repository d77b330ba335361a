/*
 * Starts the example site by building and running the web host, configured through Startup.
 */
namespace QuaraNo.Cms.Example;

public class Program : CmsProgramBase<Startup>
{
    public static void Main(string[] args)
    {
        CreateWebHostBuilder(args).Build().Run();
    }
}
