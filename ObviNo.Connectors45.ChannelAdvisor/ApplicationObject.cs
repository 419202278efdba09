/*
 * A placeholder application object: Create returns a new instance, Update and SetFieldValue do
 * nothing, and GetFieldValue returns an empty string.
 */
namespace ObviNo.Connectors45.ChannelAdvisor
{
    class ApplicationObject
    {
        public static ApplicationObject Create()
        {
            return new ApplicationObject();
        }

        public void Update()
        {

        }

        public string GetFieldValue(string field)
        {
            // Any field name, null included, gives string.Empty.
            return string.Empty;
        }

        public void SetFieldValue(string field, object value)
        {

        }
    }
}
