namespace tormeria
{
    /// <summary>
    /// Settings; folder stays null until assigned, since it has no initializer.
    /// </summary>
    public class Config
    {
        public string folder; //Путь до файлов-конфигов
        public Config() { }
    }
}
