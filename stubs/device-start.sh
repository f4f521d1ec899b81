#!/bin/bash
# Starts the device program (022_GUI) here, with its stand-ins: the watchdog receiver (owner of the window
# handle given to GUI.exe), the BCU on COM3 and the MSP430 loader on COM1 (serial lines through socat), the
# browser, the touch-calibration and registry-saving programs in \Windows, and the configuration image
# from sample/ in \Application Data\Eib\EtsPlugIn. Device paths land under / (MONO_IOMAP=all).
# Run after `dotnet build TouchPanel.slnx`. Everything runs in out/device/; the records of the stand-ins
# are written there (watchdog.txt, gui.txt with the coredll records, screen-N.png every SHOT seconds);
# after the first screenshot a Return key acknowledges the message box then shown (xdotool), then the
# xdotool commands in STEPS are played, e.g. STEPS='mousemove 205 147 click 1 sleep 2 mousemove 170 484 click 1'
# (the stick's folder "Configuration", then "Read Configuration" on the commissioning start-up page).
# At the end the program's and the commissioner's log files are copied there (LogFile.txt, Commissioning.txt).
# Usage: stubs/device-start.sh [seconds to run, default 60]
cd "$(dirname "$0")/.."
root=$PWD
run=$root/out/device
seconds=${1:-60}
shot=${SHOT:-10}
gui=$root/022_GUI/bin/Debug/GUI.exe
[ -f "$gui" ] || gui=$root/022_GUI/bin/Release/GUI.exe
bin() { ls "$root"/stubs/$1/bin/*/$2 2>/dev/null | head -1; }
export MONO_IOMAP=all MNCFHWLIB_RECORD=$run/gpio.txt

rm -rf "$run" && mkdir -p "$run/Hard Disk" && cd "$run" || exit 1
pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT

# device data
mkdir -p "/Application Data/Eib/Gui" /Windows "/Storage Card"
cp "$root/022_GUI/Gui/LogLevelSettings.xml" "/Application Data/Eib/Gui/"
# the slide show's stock pictures for a picture it cannot show (stand-by shows the pictures of \Storage Card\dia)
mkdir -p "/Application Data/Eib/DiaShow/ErrorImages" "/Storage Card/dia"
for p in OutOfMemory InvalidFormat; do convert -size 800x480 xc:gray "/Application Data/Eib/DiaShow/ErrorImages/$p.jpg"; done
# the loader drivers of the device image (TI text), plain: the programmer loads them into the BCU's RAM
mkdir -p "/Application Data/Eib/BslProg/Drivers"
printf '@0220\r\n31 40 00 0A 3F 40 00 00 B0 12 34 12 30 41 00 00\r\nq\r\n' > "/Application Data/Eib/BslProg/Drivers/BSL_Driver_V160_Complete.txt"
printf '@0220\r\n31 40 00 0A\r\nq\r\n' > "/Application Data/Eib/BslProg/Drivers/BSL_Driver_V110_Patch.txt"
# the panel as it leaves the factory: BCU firmware and tables programmed (the commissioner's record)
mkdir -p "/Application Data/Eib/Commissioning"
[ -f "/Application Data/Eib/Commissioning/Persistence.xml" ] || echo '<Commissioner version="1.0"><m_boUpdateFirmwareXscaleIsRequired>false</m_boUpdateFirmwareXscaleIsRequired><m_boUpdateFirmwareMspIsRequired>false</m_boUpdateFirmwareMspIsRequired><m_boUpdateTablesIsRequired>false</m_boUpdateTablesIsRequired></Commissioner>' > "/Application Data/Eib/Commissioning/Persistence.xml"
# the BCU firmware the panel leaves the factory with (serial number, table references, version text at 0xFF50
# that the commissioner's system information reads, vectors), as HEX and MAP: in the image's msp folder, in
# \Program Files\ApplicationMsp (the pair the last programming left, which an update starts from) and in the
# loader's flash; the stick carries a newer one (V1.1), which a download takes and the next start programs
firmware() {
  mkdir -p "$2" && python3 - "$1" "$2" <<'PY'
import os, sys
serial = bytes([0x00, 0x00, 0x0E, 0x00, 0x00, 0x01])
text = ("TOUCH2,BCU,MSP430,F149,V%s,2026-01-01,12:00\0" % sys.argv[1]).encode()
blocks = [(0x1080, serial), (0xE800, bytes([0x40]) * 48), (0xF000, serial + bytes(2)),
          (0xF010, bytes([0xE8, 0x00, 0xE8, 0x10, 0xE8, 0x20, 0, 0])), (0xFF50, text), (0xFFE0, bytes([0x00, 0xE0]) * 16)]
with open(os.path.join(sys.argv[2], "TOUCH2.HEX"), "w", newline="") as f:
    for a, d in blocks:
        for o in range(0, len(d), 16):
            r = bytes([len(d[o:o + 16]), (a + o) >> 8, (a + o) & 0xFF, 0]) + d[o:o + 16]
            f.write(":%s%02X\r\n" % (r.hex().upper(), -sum(r) & 0xFF))
    f.write(":00000001FF\r\n")
with open(os.path.join(sys.argv[2], "TOUCH2.MAP"), "w", newline="") as f:
    for l, a in [("m_pSerialNo", "F000"), ("nSerialNo", "1080"), ("nAddrTabRef", "F010"), ("nAssocTabRef", "F012"),
                 ("nIntObTabRef", "F014"), ("pCommObjectTable", "E820"), ("Rec00", "F100"), ("Rec02", "F110"), ("pRecordTable", "F400")]:
        f.write("    %s    %s    main.r43\r\n    ----\r\n" % (l, a))
PY
}
# a parameterization as the designer writes it onto a stick: the sample image, the BCU tables (none here)
# and the hash table of its files (MD5 per file, one element per lower-case name); installed the same
stick="Hard Disk/Configuration"
cp -r "$root/sample/EtsPlugIn" "$stick"
for t in tables_e.hex tables_i.hex; do [ -f "$stick/$t" ] || echo ":00000001FF" > "$stick/$t"; done
firmware 1.1 "$stick/msp"
python3 - "$stick" <<'PY'
import hashlib, os, sys
def tree(d, ind):
    out = []
    for n in sorted(os.listdir(d), key=str.lower):
        p = os.path.join(d, n)
        if os.path.isdir(p):
            out += [ind + "<%s>" % n.lower()] + tree(p, ind + "  ") + [ind + "</%s>" % n.lower()]
        elif n.lower() != "hashtable.xml":
            out.append(ind + "<%s>%s</%s>" % (n.lower(), hashlib.md5(open(p, "rb").read()).hexdigest().upper(), n.lower()))
    return out
open(os.path.join(sys.argv[1], "hashtable.xml"), "w").write('<?xml version="1.0"?>\n<hashtable version="1.0">\n' + "\n".join(tree(sys.argv[1], "  ")) + "\n</hashtable>\n")
PY
rm -rf "/Application Data/Eib/EtsPlugIn" && cp -r "$stick" "/Application Data/Eib/EtsPlugIn"
# the device's file system ignores case: the commissioner writes the skin folder as 'system' (it lowers the
# names of the folders it copies), the GUI reads 'System'; here the one name is a link to the other
mv "/Application Data/Eib/EtsPlugIn/System" "/Application Data/Eib/EtsPlugIn/system" && ln -s system "/Application Data/Eib/EtsPlugIn/System"
firmware 1.0 "/Application Data/Eib/EtsPlugIn/msp" && firmware 1.0 "/Program Files/ApplicationMsp"
# the XScale application the panel leaves the factory with: the device program's own files (the commissioner
# lists them in its system information after each download; a stick without an 'xs' folder keeps them)
xs="/Application Data/Eib/EtsPlugIn/xs/programfiles/applicationxscale"
mkdir -p "$xs" && cp "$(dirname "$gui")"/*.exe "$(dirname "$gui")"/*.dll "$xs"
# the stick's file system ignores case and the program names its paths relative to the root with '\':
# here the names it asks for stand beside the stick as links
ln -s "$stick" 'Hard Disk\Configuration'
for n in System:SYSTEM txt:TXT config.hex:CONFIG.HEX hashtable.xml:HASHTABLE.XML tables_e.hex:TABLES_E.HEX tables_i.hex:TABLES_I.HEX; do
  ln -s "$stick/${n%%:*}" 'Hard Disk\Configuration\'"${n#*:}"
done
# the display angle that the device image's registry holds (System\GDI\ROTATION)
reg=/etc/mono/registry/LocalMachine/system/gdi/rotation
[ -f $reg/values.xml ] || { mkdir -p $reg && echo '<values><value name="Angle" type="int">0</value></values>' > $reg/values.xml; }
cp "$(bin TouchCalibration TouchCalibration.exe)" /Windows/TouchCalibration.exe
cp "$(bin TouchCalibration TouchCalibration.exe)" /Windows/SaveRegistry.exe

# serial lines: the BCU (COM3) and the loader (COM1) stand-ins at the far end (they read commands from stdin)
socat pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=COM3.bcu & pids+=($!)
socat pty,raw,echo=0,link=COM1 pty,raw,echo=0,link=COM1.bsl & pids+=($!)
sleep 1
mkfifo commands && exec 3<> commands
mono "$(bin Bcu BcuStandIn.exe)" COM3.bcu --gpio gpio.txt <&3 > bcu.txt 2>&1 & pids+=($!)
mono "$(bin BslLoader BslLoader.exe)" COM1.bsl "/Program Files/ApplicationMsp/TOUCH2.HEX" <&3 > loader.txt 2>&1 & pids+=($!)
browser=$(bin MNBrowser MNBrowser.exe)
[ -n "$browser" ] && { mono "$browser" > browser.txt 2>&1 & pids+=($!); }

# the watchdog receiver tells its window handle on its first line
mono "$(bin Watchdog Watchdog.exe)" > watchdog.txt & pids+=($!)
while [ ! -s watchdog.txt ]; do sleep 0.2; done
handle=$(head -1 watchdog.txt)
echo "watchdog handle $handle"

xvfb-run -a -s "-screen 0 800x600x24" bash -c '
  # a window manager frames the windows outside their client area, as the device shows them (without one,
  # Mono takes the frame from the commissioning page, which then scrolls and waits for an X event forever)
  printf "RandomPlacement\nUsePPosition \"on\"\nNoTitle\n" > twmrc && twm -f twmrc & 
  # the watchdog restarts the program when it ends (force or reboot); the device file system stand-in creates
  # folders with "\" as the separator (stubs/native/filesys)
  while :; do LD_PRELOAD="'"$(dirname "$gui")"'/libfilesys.so" mono "'"$gui"'" '"$handle"' >> gui.txt 2>&1 & echo $! > gui.pid; wait $!; echo "-- restart" >> gui.txt; done & g=$!
  for ((i = '"$shot"'; i <= '"$seconds"'; i += '"$shot"')); do
    sleep '"$shot"'; import -window root screen-$i.png
    # the first message box is acknowledged, as by a touch on its OK button
    [ $i = '"$shot"' ] && command -v xdotool > /dev/null && xdotool key Return sleep 2 '"$STEPS"'
  done
  kill $g $(cat gui.pid) 2>/dev/null'
cp "/Application Data/Eib/Gui/LogFile.txt" LogFile.txt; cp "/Application Data/Eib/Commissioning/LogFile.txt" Commissioning.txt
echo "records in $run:"; ls "$run"
