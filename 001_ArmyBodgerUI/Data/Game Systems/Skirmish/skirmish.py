# The list check of the Skirmish game system: a list needs at least one HQ entry.
def CheckList():
    listControl = MainForm.GetListControl()
    hqEntries = [entry for entry in listControl.GetEntries() if entry.Category == "HQ"]
    if len(hqEntries) == 0:
        listControl.ErrorMessage = "A list needs at least one HQ entry"
    else:
        listControl.ErrorMessage = ""
