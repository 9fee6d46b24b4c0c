#!/usr/bin/env bash
# Plays the Office Add-in's Windows Installer package: creates the product key, lays out the
# install folder (the custom action's assemblies, the help zips, the log configuration, the
# Outlook add-in's assemblies and .vsto manifest) and runs the custom action OfficeAddinInstaller
# with the package's CustomActionData switches under the InstallUtil stand-in (stubs/InstallUtil:
# Mono's installutil.exe passes no switches).
# Usage: install.sh install|uninstall [ui level, default 5] [description key, "" for none] [folder]
# Run from a built tree (dotnet build VALTETIA.sln), under Xvfb when the ui level is 3 or more.
set -e
root="$(cd "$(dirname "$0")/../.." && pwd)"
action=${1:-install}
ui=${2:-5}
description=${3-descriptionOffice2010Addin}
targ=${4:-/tmp/VALTETIA-OfficeAddin}

if [ "$action" = install ]; then
  echo 'Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Galdevia\VALTETIA\v6.3.0\Office Add-in").Close();' | csharp
  mkdir -p "$targ/Help" "$targ/Logs"
  cp "$root"/VALTETIA.OfficeAddinInstall/bin/Debug/net48/*.dll "$root"/VALTETIA.OfficeAddinInstall/bin/Debug/net48/*.exe "$targ/"
  cp "$root"/VALTETIA.OutlookAddin/bin/Debug/net48/*.dll "$root"/VALTETIA.OutlookAddinProxy/bin/Debug/net48/VALTETIA.OutlookAddinProxy.dll "$targ/"
  cp "$root"/VALTETIA.HelpLauncher/bin/Debug/net48/Help/*.zip "$targ/Help/"
  cp "$root"/VALTETIA.Logging/bin/Debug/net48/Logs/log4net.config "$targ/Logs/"
  cp "$root"/VALTETIA.OutlookAddin/VALTETIA.OutlookAddin.vsto "$targ/"
  uninstall=
else
  uninstall=/u
fi

cd "$targ"
mono "$root"/stubs/InstallUtil/bin/Debug/net48/InstallUtil.exe $uninstall "/targ=$targ/" "/manifest=$targ/VALTETIA.OutlookAddin.vsto|vstolocal" \
  ${description:+"/description=$description"} "/ui=$ui" VALTETIA.OfficeAddinInstall.dll
