/*
 * Start and Update are empty, so attaching this component adds no behavior.
 */
using UnityEngine;

namespace Town.MateMain
{
	public class TownMainSky : MonoBehaviour
	{

		void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}
	}
}
