/*
 * Integer codes for three onboarding variants, as mutable static fields.
 */
namespace Utils.Consts
{
    public static class ConfigConsts
    {
        public static int FullOnBoarding=0;
        public static int FullOnBoardingPopUp=1;
        public static int ShortOnBoardingPopup=2;
    }
}
