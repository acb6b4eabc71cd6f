# Scripts of the Greenskins army book.

def SelectedEntry():
    return MainForm.GetListControl().SelectedEntry

def WarbossAdded():
    # Every Warboss in the list gets its war cry as a tag.
    for entry in MainForm.GetListControl()["Warboss"]:
        entry.SetTag("Warcry", "Waaagh!")

def SquigAllowed():
    return SelectedEntry() is not None

def KlawAllowed():
    # A Warboss with an attack squig has no hand free for a power klaw.
    entry = SelectedEntry()
    return entry is None or not any(upgrade.Name == "Attack squig" and upgrade.Applied for upgrade in entry.Upgrades)
