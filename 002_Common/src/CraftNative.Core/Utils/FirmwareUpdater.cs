using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace CraftNative.Core.Utils
{
    // Brings the machine's firmware up to the latest the server offers (its machine data "firmware", files named by version).
    // The machine is a device this program talks to over USB; there is no USB layer here, so no machine is ever connected.
    public class FirmwareUpdater
    {
        // The machine's firmware version; unknown while no machine is connected.
        Version machineVersion;

        AppFile serverFirmware;

        public TransferStatus UpdateFirmwareStatus()
        {
            return ConnectMachine();
        }

        public HttpErrorKind UpdateServerStatus()
        {
            var (kind, names) = CanvasAccessUtil.Send<List<string>>(HttpMethod.Get, "machine/firmware");
            serverFirmware = (names ?? new List<string>())
                .Select(name => new AppFile { version = Path.GetFileNameWithoutExtension(name), href = "machine/firmware/" + Uri.EscapeDataString(name) })
                .Where(file => Version.TryParse(file.version, out _))
                .OrderBy(file => Version.Parse(file.version))
                .LastOrDefault();
            return kind;
        }

        public bool CanUpdate()
        {
            return machineVersion != null && serverFirmware != null && Version.Parse(serverFirmware.version) > machineVersion;
        }

        // Downloads the firmware, then sends it to the machine.
        public (HttpErrorKind, TransferStatus) Update()
        {
            var (kind, firmware) = CanvasAccessUtil.Send(HttpMethod.Get, serverFirmware.href);
            return (kind, kind == HttpErrorKind.None ? ConnectMachine() : TransferStatus.NoErr);
        }

        static TransferStatus ConnectMachine()
        {
            return TransferStatus.NotConnected;
        }
    }
}
