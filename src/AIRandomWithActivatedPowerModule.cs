public class AIRandomWithActivatedPowerModule
{
}
