/*
 * Clears the main form's data and title by passing null to each, then refreshes the form's
 * invokers once both are cleared.
 */
using MiraTo.D3Viewer.Wellatec.Forms;

namespace MiraTo.D3Viewer.Wellatec.Command {
  /// <summary>
  /// FileCloseCommand の概要の説明です。
  /// </summary>
  public class FileCloseCommand : ICommand {
    public FileCloseCommand() {
    }

    public void Execute(object invoker, object receiver) {
      var mainForm = (MainForm)receiver;
      mainForm.SetData(null);
      mainForm.SetTitle(null);

      mainForm.UpdateInvokers();
    }
  }
}
