namespace Model
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
