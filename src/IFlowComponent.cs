/*
 * Contract requiring two parameterless void methods, Input and Output, with no defined order.
 */
using UnityEngine;

public interface IFlowComponent{

	void Input();
	void Output();
}
