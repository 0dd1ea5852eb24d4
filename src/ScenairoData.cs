/// <summary>
/// シナリオデータ（シナリオ№は、メインで保持する）
/// </summary>
public abstract class ScenairoData : BaseData
{

	/// <summary>
	/// The scenario number itself lives in MainData.ScenarioNo.
	/// </summary>
	public ScenairoData ()
	{
	}

}
