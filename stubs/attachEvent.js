// Stand-in for Internet Explorer's window.attachEvent, which other browsers lack and the
// MsgBox script calls: attachEvent("onX", f) adds f as a listener of the event "X".
if (!window.attachEvent) {
	window.attachEvent = function (name, handler) {
		window.addEventListener(name.substring(2), handler);
		return true;
	};
}
