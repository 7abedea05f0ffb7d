# Sourced by test.sh and start.sh: installs the Debian packages that a new machine lacks.
need=""
for pair in mono:mono-complete xvfb-run:xvfb xauth:xauth socat:socat xdg-open:xdg-utils gcc:gcc; do
  command -v "${pair%%:*}" >/dev/null || need="$need ${pair#*:}"
done
if [ -n "$need" ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -q
  $sudo env DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi
