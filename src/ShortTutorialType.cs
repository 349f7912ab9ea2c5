// One value per tutorial in FirstExpirienceController's settings list, numbered from 0.
public enum ShortTutorialType
{
    enterCar,
    rideCar,
    takeGun,
    shoot,
    getQuest
}
