/*
 * AddState hands this data to each new state's constructor; it holds a StateMachine reference.
 */
namespace Selsalin
{
	public interface IStateData
	{
		StateMachine Machine{ get; set; }
	}
}
