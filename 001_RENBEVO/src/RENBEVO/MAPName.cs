/*
 * ListName gives each reader its index in GL_SCR.WhiteList, whose six entries follow the same
 * order; MAPName holds three mode values.
 */
namespace RENBEVO
{
    class MAPName
    {
        public const int NONE = 0;
        public const int MAP = 1;
        public const int INFO = 2;
    }

    class ListName
    {
        public const int Cl2700 = 0;
        public const int uT2700 = 1;
        public const int SCR3500A = 2;
        public const int SCR3500C = 3;
        public const int SCR3310V2 = 4;
        public const int ElyctisCNT = 5;
    }
}
