namespace GUI
{
    /// <summary>
    /// One entry per parameter chosen for the chart. The debug type is stored so that deselecting
    /// all can turn off each entry under the type it was added with.
    /// </summary>
    public class DebugParametersToShow
    {
        public string Name;                // the name of the paramter
        public bool Is_enable;             // used to manege if the parameter selected to be shown in graph already

        public Server.GlobalVariables.DebugTypes Debug_type;

        public DebugParametersToShow(string name, bool is_enable, Server.GlobalVariables.DebugTypes debug_type)
        {
            Name = name;
            Is_enable = is_enable;
            Debug_type = debug_type;
        }
        
    }
}
