/*
 * A PatternEdit that starts in editing mode with Regex selected.
 */
namespace Obbevo.Ui.Model;

public class DesignPatternEdit : PatternEdit
{

    public DesignPatternEdit() {
        this.IsEditing = true;
        this.PatternType = PatternType.Regex;
    }
}
