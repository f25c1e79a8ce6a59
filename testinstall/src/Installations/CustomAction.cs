/*
 * Base for custom installer steps: installed-state checking is off and FileExist always reports
 * true, so no file is needed.
 */
namespace testinstall.Installations
{
    public abstract class CustomAction : Item
    {
        public CustomAction(string name = "", string description = "")
        {
            Name = name;
            Description = description;
            CheckIfInstalled = false;
        }

        public override bool FileExist()
        {
            return true;
        }


    }
}
