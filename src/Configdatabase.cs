/*
 * Holds one Config instance, which is created along with the object.
 */
namespace tormeria
{
    public class Configdatabase
    {
        public Config config = new Config();  //Конфиг
        public Configdatabase()
        {
        }
    }
}
