using CodeStage.AdvancedFPSCounter.Labels;

#if UNITY_EDITOR
using UnityEditor;

#else
using UnityEngine;
#endif

namespace CodeStage.AdvancedFPSCounter
{
	public enum OperationMode : byte { Disabled, Background, Normal }
	public enum FPSLevel : byte { Normal, Warning, Critical }
}

namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte { UpperLeft, UpperRight, LowerLeft, LowerRight, UpperCenter, LowerCenter }
}
