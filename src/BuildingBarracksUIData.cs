/// <summary>
/// 军营数据模型
/// </summary>
public class BuildingBarracksUIData {
    public Enum_MilitaryType Id;
    public int trainMilitaryNum;
    public float trainMilitaryTimer;
    public float trainMilitaryDuration;
    /// <summary>
    /// Starts false, while isTrainingOver starts true.
    /// </summary>
    public bool isTraining;

    /// <summary>
    /// 训练是否完成，只用在网络返回判断训练有可能提前完成
    /// </summary>
    public bool isTrainingOver = true;
    /// <summary>
    /// Lists Id, count, timer, duration and isTraining in one line. isTrainingOver is not included.
    /// </summary>
    public override string ToString() {
       return string.Format("Id = {0} , trainMilitaryNum={1},trainMilitaryTimer={2},trainMilitaryDuration={3},isTraining={4}", Id, trainMilitaryNum, trainMilitaryTimer, trainMilitaryDuration, isTraining);
    }
}
