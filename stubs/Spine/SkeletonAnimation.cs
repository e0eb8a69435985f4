// Plain stand-in for the Spine runtime's skeleton component: blank animations, each animationLength seconds long.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		public float animationLength = 1f;

		[System.NonSerialized]
		private AnimationState _state;

		public AnimationState state
		{
			get
			{
				if (_state == null)
					_state = new AnimationState();
				return _state;
			}
		}

		private void Update()
		{
			state.Update(Time.deltaTime, animationLength);
		}
	}
}
