// Stands in for FormsToolkit: the directory page only imports its namespace and calls nothing in it.
namespace FormsToolkit
{
    public static class Toolkit { }
}
